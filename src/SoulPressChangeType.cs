//升级魂力加成种类
public enum SoulPressChangeType
{
    Upgrade,
    Breach,
    /// <summary>
    /// Stage equals Breach, and Star and UpgradeStar equal Upgrade, so there are only two values.
    /// </summary>
    Stage = Breach,
    Star = Upgrade,
    UpgradeStar = Upgrade,
}
