using System.IO;

/// <summary>
/// Asks for the health reward of the gang bag BagId; answered by ResReceiveGangBagHealthMessage. Id
/// 909183.
/// </summary>
public class ReqReceiveGangBagHealthMessage : Message
{
    private long _bagId;

    public ReqReceiveGangBagHealthMessage() { }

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
        return 909183;
    }
}
