/// <summary>
/// Pairs a long bag id with a GangBagTag, whose default is OthersGangBag.
/// </summary>
public struct GangBagParam
{
    public long bagId;
    public GangBagTag tag;
}
