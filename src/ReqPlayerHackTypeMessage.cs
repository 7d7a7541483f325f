using System.IO;

/// <summary>
/// Tells the server which kind of cheat (a CheatType) was detected. Id 917186.
/// </summary>
public class ReqPlayerHackTypeMessage : Message
{
    private int _type;

    public ReqPlayerHackTypeMessage() { }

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
        return 917186;
    }
}
