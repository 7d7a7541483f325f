/// <summary>
/// Six buff attributes valued 0 to 5, from Atk through Crit.
/// </summary>
public enum BuffAttributeType
{
    Atk = 0,
    Def,
    Hp,
    Sta,
    Mp,
    Crit,
}
