using System.IO;

/// <summary>
/// Buys the special shop item at an index; answered by ResBuySpecialShopItemMessage. Id 912141.
/// </summary>
public class ReqBuySpecialShopItemMessage : Message
{
    private int _index;

    public ReqBuySpecialShopItemMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _index);
    }

    public override void Deserialize(Stream stream)
    {
        _index = SerializeUtils.ReadInt(stream);
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public override int GetId()
    {
        return 912141;
    }
}
