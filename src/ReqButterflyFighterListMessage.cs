using System.IO;

/// <summary>
/// Asks for the butterfly line-up; no body. Id 902141.
/// </summary>
public class ReqButterflyFighterListMessage : Message
{
    public ReqButterflyFighterListMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 902141;
    }
}
