/// <summary>
/// Three values 0 to 2; Info, None and Upgrade all alias Level.
/// </summary>
public enum EquipmentAttributeType
{
    Level,
    Breach,
    ExceedGrowth,
    Info = Level,
    None = Level,
    Upgrade = Level,
}
