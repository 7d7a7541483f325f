/// <summary>
/// Four selection states for an assist fighter, with Selected at zero.
/// </summary>
public enum AssistFightState
{
    Selected,
    CanSelect,
    ForbidSelect,
    OtherSelect,
}
