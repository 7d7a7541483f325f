using System.IO;

/// <summary>
/// Asks for another batch of cargo in a ChageCargoMode (by hand or automatic); answered by
/// ResChargeCargoMessage. Id 810140.
/// </summary>
public class ReqChageCargoMessage : Message
{
    private int _type;

    public ReqChageCargoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream)
    {
        _type = SerializeUtils.ReadInt(stream);
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public override int GetId()
    {
        return 810140;
    }
}
