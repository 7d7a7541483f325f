/// <summary>
/// Click is implicitly 0, so default values read as Click; Press is 1.
/// </summary>
public enum HoleTriggerType
{
    Click,
    Press
}
