using System.IO;

/// <summary>
/// Buys more arena challenges; it has no body. Id 209240.
/// </summary>
public class ReqAddArenaCountMessage : Message
{
    public ReqAddArenaCountMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 209240;
    }
}
