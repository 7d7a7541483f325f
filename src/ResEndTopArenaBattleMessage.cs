using System.IO;

/// <summary>
/// End of a top arena battle: Result 0 is a win. Id 916241.
/// </summary>
public class ResEndTopArenaBattleMessage : Message
{
    private int _result;

    public ResEndTopArenaBattleMessage() { }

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
        return 916241;
    }
}
