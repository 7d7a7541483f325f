/// <summary>
/// Exchange kinds: ExchangeGold at zero and ExchangePower at one.
/// </summary>
public enum ExchangeType
{
    ExchangeGold,
    ExchangePower,
}
