/*
 * Sends a single int, the commodity id to buy. The message has no other field, and Deserialize
 * reads that one int back.
 */
using System.IO;

/// <summary>
/// Buys one commodity with soul; answered by ResBuySoulItemMessage. Id 912140.
/// </summary>
public class ReqBuySoulItemMessage : Message
{
    private int _commodityId;

    public ReqBuySoulItemMessage() { }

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

    /// <summary>
    /// Returns a constant id shared by every instance.
    /// </summary>
    public override int GetId()
    {
        return 912140;
    }
}
