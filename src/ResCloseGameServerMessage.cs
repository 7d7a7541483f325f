/*
 * Holds one int type, written and read as the message's only field, with 100107 returned as its
 * id.
 */
using System.IO;

/// <summary>
/// The server closes the connection for a reason.
/// </summary>
public class ResCloseGameServerMessage : Message {
    private int _type; // CloseGameServerResult

    public ResCloseGameServerMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream) {
        // Whatever int arrives is kept as is, and nothing here checks it against the known
        // reasons.
        _type = SerializeUtils.ReadInt(stream);
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public override int GetId () {
        return 100107;
    }
}
