using System.IO;

/// <summary>
/// Tells the server a share was started (sent without waiting for its result).
/// </summary>
public class ReqSharedMessage : Message {

    public ReqSharedMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 972102;
    }
}
