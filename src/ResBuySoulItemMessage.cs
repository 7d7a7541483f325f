/*
 * Carries a purchase reply as three ints, written and read in the same fixed order: result,
 * commodity id, buy count. Serialize and Deserialize must stay in step, because the stream holds
 * no field names and a reordered line shifts every later value.
 */
using System.IO;

/// <summary>
/// Reply to ReqBuySoulItemMessage: Result 0 is success, then the commodity and how many times it is
/// bought. Id 912240.
/// </summary>
public class ResBuySoulItemMessage : Message
{
    private int _result;

    private int _commodityId;

    private int _buyTime;

    public ResBuySoulItemMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _commodityId);
        SerializeUtils.WriteInt(stream, _buyTime);
    }

    public override void Deserialize(Stream stream)
    {
        // Each read overwrites its field, so a reused instance holds only the latest reply.
        _result = SerializeUtils.ReadInt(stream);
        _commodityId = SerializeUtils.ReadInt(stream);
        _buyTime = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int CommodityId
    {
        get { return _commodityId; }
        set { _commodityId = value; }
    }

    public int BuyTime
    {
        get { return _buyTime; }
        set { _buyTime = value; }
    }

    public override int GetId()
    {
        return 912240;
    }
}
