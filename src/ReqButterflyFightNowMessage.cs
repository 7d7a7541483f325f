using System.IO;

/// <summary>
/// Asks to clear the butterfly cooldown and fight at once; no body. Id 902140.
/// </summary>
public class ReqButterflyFightNowMessage : Message
{
    public ReqButterflyFightNowMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 902140;
    }
}
