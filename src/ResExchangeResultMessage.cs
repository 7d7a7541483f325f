/*
 * Carries a trial shop exchange reply as two ints, written and read in the same order: result,
 * then commodity id.
 */
using System.IO;

/// <summary>
/// Result of a trial shop exchange: Result 0 is success, then the commodity id. Id 913242.
/// </summary>
public class ResExchangeResultMessage : Message
{
    private int _result;

    private int _commodityId;

    public ResExchangeResultMessage() { }

    /// <summary>
    /// Field order here must match Deserialize; swapping the two writes would make the reader take
    /// the commodity id as the result.
    /// </summary>
    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _commodityId);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _commodityId = SerializeUtils.ReadInt(stream);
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

    public override int GetId()
    {
        return 913242;
    }
}
