using System.IO;

/// <summary>
/// Reply to ReqPeerlessGiveUpMessage: Result 0 is success; State 1 means the player is still in the
/// game. Id 916284.
/// </summary>
public class ResPeerlessGiveUpMessage : Message
{
    private int _result;

    private int _state;

    public ResPeerlessGiveUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _state);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _state = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public override int GetId()
    {
        return 916284;
    }
}
