using System.IO;

/// <summary>
/// Sent after the player's data, when the game can start; also after a reconnect login.
/// </summary>
public class ResGameStartMessage : Message {
    public ResGameStartMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 100106;
    }
}
