/// <summary>
/// Use is 0 and Sell is 1; the default reads as Use.
/// </summary>
public enum ItemUseType
{
    Use = 0,
    Sell,
}
