using System.IO;

/// <summary>
/// Asks for a peerless opponent; no body; answered by ResPeerlessOpponentMessage. Id 916181.
/// </summary>
public class ReqPeerlessOpponentMessage : Message
{
    public ReqPeerlessOpponentMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 916181;
    }
}
