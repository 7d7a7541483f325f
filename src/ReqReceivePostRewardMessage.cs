using System.IO;

/// <summary>
/// Asks for the peerless login reward; no body; answered by ResReceivePostRewardMessage. Id 916184.
/// </summary>
public class ReqReceivePostRewardMessage : Message
{
    public ReqReceivePostRewardMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 916184;
    }
}
