using System.IO;

/// <summary>
/// End of a world boss battle: Result 0 is a win. Id 915240.
/// </summary>
public class ResEndWorldBossMessage : Message
{
    private int _result;

    public ResEndWorldBossMessage() { }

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
        return 915240;
    }
}
