/// <summary>
/// PointGift aliases Gold (0); the other values run from 0 to 4.
/// </summary>
public enum LotteryType
{
    Gold,
    TenGold,
    Soul,
    TenSoul,
    Special,
    PointGift = Gold,
}
