/// <summary>
/// Exploration outcomes: Success, too few times, or too little soul.
/// </summary>
public enum ExplorationStatus
{
    Success,
    TimesNotEnough,
    SoulNotEnough
}
