/// <summary>
/// Action kinds none, stand and run; kind_none aliases none at zero.
/// </summary>
public enum ACTION_KIND
{
    none,
    stand,
    run,
    kind_none = none,
}
