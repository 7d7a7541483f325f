using System.IO;

/// <summary>
/// Asks for the free stamina of the meal time Sid; answered by ResReceiveStaminaMessage. Id 917187.
/// </summary>
public class ReqReceiveStaminaMessage : Message
{
    private int _sid;

    public ReqReceiveStaminaMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _sid);
    }

    public override void Deserialize(Stream stream)
    {
        _sid = SerializeUtils.ReadInt(stream);
    }

    public int Sid
    {
        get { return _sid; }
        set { _sid = value; }
    }

    public override int GetId()
    {
        return 917187;
    }
}
