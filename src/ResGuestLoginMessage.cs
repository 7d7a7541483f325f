/*
 * Has an empty body: Serialize and Deserialize touch no bytes, so only the id 100103 identifies
 * it.
 */
using System.IO;

/// <summary>
/// Reply to ReqGuestLoginMessage.
/// </summary>
public class ResGuestLoginMessage : Message {
    public ResGuestLoginMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 100103;
    }
}
