/// <summary>
/// OtherGangBag aliases OthersGangBag, so only the values 0 and 1 are distinct.
/// </summary>
public enum GangBagTag
{
    OthersGangBag = 0,
    SelfGangBag = 1,
    OtherGangBag = OthersGangBag,
}
