using System.IO;

/// <summary>
/// Asks to clear the arena cooldown and fight at once; no body. Id 209243.
/// </summary>
public class ReqFightNowMessage : Message
{
    public ReqFightNowMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 209243;
    }
}
