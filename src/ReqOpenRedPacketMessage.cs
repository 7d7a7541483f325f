using System.IO;

/// <summary>
/// Asks to open the red packet RedPacketId: RedPacketType 1 from the main list, 0 from the records;
/// answered by ResOpenRedPacketMessage. Id 942180.
/// </summary>
public class ReqOpenRedPacketMessage : Message
{
    private int _redPacketId;

    private int _redPacketType;

    public ReqOpenRedPacketMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _redPacketId);
        SerializeUtils.WriteInt(stream, _redPacketType);
    }

    public override void Deserialize(Stream stream)
    {
        _redPacketId = SerializeUtils.ReadInt(stream);
        _redPacketType = SerializeUtils.ReadInt(stream);
    }

    public int RedPacketId
    {
        get { return _redPacketId; }
        set { _redPacketId = value; }
    }

    public int RedPacketType
    {
        get { return _redPacketType; }
        set { _redPacketType = value; }
    }

    public override int GetId()
    {
        return 942180;
    }
}
