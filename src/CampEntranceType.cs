/// <summary>
/// Twelve camp entrance kinds valued 0 to 11, with None at zero.
/// </summary>
public enum CampEntranceType
{
    None,
    Normal,
    OldPlayer,
    LimitCharge,
    RechargeLimit,
    RechargeDaysGold,
    Crush,
    HongBao,
    CampSpecil,
    newRechargeLimit,
    newLimitCharge,
    newRechargeDaysGold
}
