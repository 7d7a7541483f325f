using System.IO;

/// <summary>
/// The sync of the other players in the main city; MainSceneMgr attaches to it and reads nothing of it,
/// so it has no body. Id 917290.
/// </summary>
public class ResPlayerSyncMessage : Message
{
    public ResPlayerSyncMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917290;
    }
}
