using System.IO;

/// <summary>
/// Asks for the players in the guild home; answered by ResSyncGangPlayerMessage.
/// </summary>
public class ReqSyncGangPlayerMessage : Message {

    public ReqSyncGangPlayerMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 966101;
    }
}
