using System.IO;

/// <summary>
/// Takes the top arena win reward.
/// </summary>
public class ReqTopArenaWinRewardMessage : Message {

    public ReqTopArenaWinRewardMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 964103;
    }
}
