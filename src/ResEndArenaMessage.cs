using System.IO;

/// <summary>
/// End of an arena battle: Result 0 is a win. Id 209146.
/// </summary>
public class ResEndArenaMessage : Message
{
    private int _result;

    public ResEndArenaMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 209146;
    }
}
