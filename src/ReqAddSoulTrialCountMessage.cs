using System.IO;

/// <summary>
/// Buys more soul trial challenges; no body. Id 913140.
/// </summary>
public class ReqAddSoulTrialCountMessage : Message
{
    public ReqAddSoulTrialCountMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 913140;
    }
}
