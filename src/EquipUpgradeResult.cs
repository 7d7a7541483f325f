/// <summary>
/// Six equipment upgrade results valued 0 to 5, with Success at zero.
/// </summary>
public enum EquipUpgradeResult
{
    Success,
    MoneyNotEnough,
    LevelNotPermit,
    ItemNotEnough,
    NoPrivilegeCard,
    Invalid
}
