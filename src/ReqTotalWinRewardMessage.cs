using System.IO;

/// <summary>
/// Takes the arena total-win reward.
/// </summary>
public class ReqTotalWinRewardMessage : Message {

    public ReqTotalWinRewardMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 209131;
    }
}
