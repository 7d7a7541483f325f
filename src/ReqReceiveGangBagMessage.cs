using System.IO;

/// <summary>
/// Asks to open the gang bag BagId; answered by ResReceiveGangBagMessage. Id 909184.
/// </summary>
public class ReqReceiveGangBagMessage : Message
{
    private long _bagId;

    public ReqReceiveGangBagMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteLong(stream, _bagId);
    }

    public override void Deserialize(Stream stream)
    {
        _bagId = SerializeUtils.ReadLong(stream);
    }

    public long BagId
    {
        get { return _bagId; }
        set { _bagId = value; }
    }

    public override int GetId()
    {
        return 909184;
    }
}
