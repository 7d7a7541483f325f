using System.IO;

/// <summary>
/// Asks for the reward of the finished discovery; no body; answered by
/// ResReceiveDiscoveryRewardMessage. Id 907180.
/// </summary>
public class ReqReceiveDiscoveryRewardMessage : Message
{
    public ReqReceiveDiscoveryRewardMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 907180;
    }
}
