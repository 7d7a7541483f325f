using System.IO;

/// <summary>
/// Asks for the peerless ranking; no body; answered by ResPeerlessRankingInfoMessage. Id 916182.
/// </summary>
public class ReqPeerlessRankingInfoMessage : Message
{
    public ReqPeerlessRankingInfoMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 916182;
    }
}
