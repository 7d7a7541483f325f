using System.IO;

/// <summary>
/// Asks for the top arena opponents; answered by ResTopArenaOpponentMessage.
/// </summary>
public class ReqTopArenaOpponentMessage : Message {

    public ReqTopArenaOpponentMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 964102;
    }
}
