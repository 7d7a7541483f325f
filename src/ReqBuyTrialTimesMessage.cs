using System.IO;

/// <summary>
/// Buys more trial times at a price; answered by ResBuyTimesResultMessage. Id 913141.
/// </summary>
public class ReqBuyTrialTimesMessage : Message
{
    private int _price;

    public ReqBuyTrialTimesMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _price);
    }

    public override void Deserialize(Stream stream)
    {
        _price = SerializeUtils.ReadInt(stream);
    }

    public int Price
    {
        get { return _price; }
        set { _price = value; }
    }

    public override int GetId()
    {
        return 913141;
    }
}
