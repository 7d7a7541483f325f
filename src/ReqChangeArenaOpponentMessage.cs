using System.IO;

/// <summary>
/// Asks for a new set of arena opponents; no body. Id 209242.
/// </summary>
public class ReqChangeArenaOpponentMessage : Message
{
    public ReqChangeArenaOpponentMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 209242;
    }
}
