using System.IO;

/// <summary>
/// Asks for the world boss damage ranking; answered by ResWorldBossRankInfoMessage.
/// </summary>
public class ReqWorldBossRankInfoMessage : Message {

    public ReqWorldBossRankInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 965103;
    }
}
