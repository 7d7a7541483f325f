/// <summary>
/// Holds one recharge-activity commodity's id, display price text and reward item count, set only
/// in the constructor and exposed through get-only properties.
/// </summary>
public class ChargeActive
{
    int _commodityId;
    string _commodityPrice;
    int _countNum;

    public ChargeActive(int commodityId, string commodityPrice, int countNum)
    {
        this._commodityId = commodityId;
        this._commodityPrice = commodityPrice;
        this._countNum = countNum;
    }

    public int CommodityId
    {
        get { return _commodityId; }
    }

    public string CommodityPrice
    {
        get { return _commodityPrice; }
    }

    public int CountNum
    {
        get { return _countNum; }
    }
}
