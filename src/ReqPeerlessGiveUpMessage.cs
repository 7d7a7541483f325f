using System.IO;

/// <summary>
/// Asks to give up the current peerless (warriors) match; no body; answered by
/// ResPeerlessGiveUpMessage. Id 916180.
/// </summary>
public class ReqPeerlessGiveUpMessage : Message
{
    public ReqPeerlessGiveUpMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 916180;
    }
}
