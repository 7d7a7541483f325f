/*
 * Writes five fields in a fixed order: result, commodity id, order id as a string, price and buy
 * count. Deserialize reads the same order. Because the string sits in the middle, the reader has
 * to consume it fully before it reaches the price.
 */
using System.IO;

/// <summary>
/// The result of a purchase: Result 0 is success; Price is in hundredths of the currency; BuyTime
/// counts the purchases of the commodity. Id 912280.
/// </summary>
public class ResRechargeMessage : Message
{
    private int _result;

    private int _commodityId;

    /// <summary>
    /// This is the only reference-type field and it has no initializer, so it stays null until the
    /// setter or Deserialize assigns it.
    /// </summary>
    private string _orderId;

    /// <summary>
    /// An int count of hundredths; for example, 648 stands for 6.48 units of the currency.
    /// </summary>
    private int _price;

    private int _buyTime;

    public ResRechargeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _commodityId);
        SerializeUtils.WriteString(stream, _orderId);
        SerializeUtils.WriteInt(stream, _price);
        SerializeUtils.WriteInt(stream, _buyTime);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _commodityId = SerializeUtils.ReadInt(stream);
        _orderId = SerializeUtils.ReadString(stream);
        _price = SerializeUtils.ReadInt(stream);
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

    public string OrderId
    {
        get { return _orderId; }
        set { _orderId = value; }
    }

    public int Price
    {
        get { return _price; }
        set { _price = value; }
    }

    public int BuyTime
    {
        get { return _buyTime; }
        set { _buyTime = value; }
    }

    public override int GetId()
    {
        return 912280;
    }
}
