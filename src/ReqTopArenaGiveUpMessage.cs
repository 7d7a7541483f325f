using System.IO;

/// <summary>
/// Gives up the current top arena opponent; answered by ResTopArenaGiveUpMessage.
/// </summary>
public class ReqTopArenaGiveUpMessage : Message {

    public ReqTopArenaGiveUpMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 964101;
    }
}
