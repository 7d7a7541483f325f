using System.IO;

/// <summary>
/// Buys skill points; no body. Id 917142.
/// </summary>
public class ReqBuySkillPointMessage : Message
{
    public ReqBuySkillPointMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917142;
    }
}
