using System.IO;

/// <summary>
/// Asks for the peerless worship reward of the given time; answered by ResPeerlessWorshipMessage. Id
/// 916183.
/// </summary>
public class ReqPeerlessWorshipMessage : Message
{
    private int _time;

    public ReqPeerlessWorshipMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _time);
    }

    public override void Deserialize(Stream stream)
    {
        _time = SerializeUtils.ReadInt(stream);
    }

    public int Time
    {
        get { return _time; }
        set { _time = value; }
    }

    public override int GetId()
    {
        return 916183;
    }
}
