using System.IO;

/// <summary>
/// Guest login request; the reply is ResGuestLoginMessage.
/// </summary>
public class ReqGuestLoginMessage : Message {
    public ReqGuestLoginMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 100203;
    }
}
