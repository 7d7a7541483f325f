/// <summary>
/// Holds three enums; in each, value 0 is Success, Remove or GiveGangBag respectively.
/// </summary>
public enum GangBagGiveBagResult
{
    Success = 0,
    NotEnoughSoul = 1,
    AlreadySendBagType = 2,
}

public enum GangBagInfoChangeType
{
    Remove = 0,
    Add = 1,
    Update = 2,
}

public enum GangBagOperationType
{
    GiveGangBag = 0,
    GetGangBag = 1,
}
