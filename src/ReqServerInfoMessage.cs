using System.IO;

/// <summary>
/// Asks for the server's info after login; the reply is ResServerInfoMessage.
/// </summary>
public class ReqServerInfoMessage : Message {
    public ReqServerInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 100205;
    }
}
