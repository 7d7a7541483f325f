/// <summary>
/// None (0) plus PlayerAttribute (1); the default value is None.
/// </summary>
public enum GMType
{
    None = 0,
    PlayerAttribute,
}
