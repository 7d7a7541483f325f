using System.IO;

/// <summary>
/// Takes the reward for the day's total top arena wins.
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
