/// <summary>
/// ACTIVE is implicitly 0, so a default value reads as active.
/// </summary>
public enum MeridiansActiveState
{
    ACTIVE,
    WILL_ACTIVE,
    NOT_ACTIVE
}
