using System.IO;

/// <summary>
/// Asks to exchange crush (pop) score for the commodity CommodityId; answered by ResPopExchangeMessage.
/// Id 941180.
/// </summary>
public class ReqPopExchangeMessage : Message
{
    private int _commodityId;

    public ReqPopExchangeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _commodityId);
    }

    public override void Deserialize(Stream stream)
    {
        _commodityId = SerializeUtils.ReadInt(stream);
    }

    public int CommodityId
    {
        get { return _commodityId; }
        set { _commodityId = value; }
    }

    public override int GetId()
    {
        return 941180;
    }
}
