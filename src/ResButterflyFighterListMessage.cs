using System.IO;

/// <summary>
/// Tells that the butterfly line-up was read; it has no body. Id 902242.
/// </summary>
public class ResButterflyFighterListMessage : Message
{
    public ResButterflyFighterListMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 902242;
    }
}
