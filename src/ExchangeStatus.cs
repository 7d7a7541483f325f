/// <summary>
/// Four exchange outcomes valued 0 to 3, with Success at zero.
/// </summary>
public enum ExchangeStatus
{
    Success,
    TimesNotEnough,
    SoulNotEnough,
    LevelNotRequire
}
