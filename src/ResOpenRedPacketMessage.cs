using System.IO;

/// <summary>
/// Reply to ReqOpenRedPacketMessage: Result 1 nothing more, 2 and 3 a tip, any other opened; with the
/// red packet as it is now. Id 942280.
/// </summary>
public class ResOpenRedPacketMessage : Message
{
    private int _result;

    private RedPacketInfo _redPacketInfo = new RedPacketInfo();

    public ResOpenRedPacketMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteBean(stream, _redPacketInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _redPacketInfo = SerializeUtils.ReadBean<RedPacketInfo>(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public RedPacketInfo RedPacketInfo
    {
        get { return _redPacketInfo; }
        set { _redPacketInfo = value; }
    }

    public override int GetId()
    {
        return 942280;
    }
}
