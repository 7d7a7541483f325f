/*
 * Wraps one PeerlessBaseInfo bean; both directions hand the whole bean to SerializeUtils, so the
 * bean's own layout alone defines the message body.
 */
using System.IO;

/// <summary>
/// The peerless season data: state, time left, rewards. Id 916282.
/// </summary>
public class ResPeerlessBaseInfoMessage : Message
{
    private PeerlessBaseInfo _baseInfo = new PeerlessBaseInfo();

    public ResPeerlessBaseInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _baseInfo);
    }

    public override void Deserialize(Stream stream)
    {
        // Assigns the bean ReadBean returns, so the empty instance from the field initializer is
        // dropped.
        _baseInfo = SerializeUtils.ReadBean<PeerlessBaseInfo>(stream);
    }

    public PeerlessBaseInfo BaseInfo
    {
        get { return _baseInfo; }
        set { _baseInfo = value; }
    }

    public override int GetId()
    {
        return 916282;
    }
}
