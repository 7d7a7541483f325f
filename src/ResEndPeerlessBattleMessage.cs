using System.IO;

/// <summary>
/// End of a peerless battle: Result 0 is a win. Id 916240.
/// </summary>
public class ResEndPeerlessBattleMessage : Message
{
    private int _result;

    public ResEndPeerlessBattleMessage() { }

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
        return 916240;
    }
}
