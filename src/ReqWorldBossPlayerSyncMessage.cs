using System.IO;

/// <summary>
/// Asks for the players on the world boss map; answered by ResWorldBossPlayerSyncMessage.
/// </summary>
public class ReqWorldBossPlayerSyncMessage : Message {

    public ReqWorldBossPlayerSyncMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 965102;
    }
}
