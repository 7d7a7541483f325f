using System.IO;

/// <summary>
/// Asks for the player's arena defence line-up, answered by ResArenaFighterListMessage; no body.
/// Id 209241.
/// </summary>
public class ReqArenaFighterListMessage : Message
{
    public ReqArenaFighterListMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 209241;
    }
}
