/// <summary>
/// RMB is 1 and Soul is 2, so zero names neither.
/// </summary>
public enum PriceType
{
    RMB = 1,
    Soul,
}
