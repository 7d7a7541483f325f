using System.IO;

/// <summary>
/// Asks for a new set of butterfly opponents; no body. Id 902142.
/// </summary>
public class ReqChangeButterflyOpponentMessage : Message
{
    public ReqChangeButterflyOpponentMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 902142;
    }
}
