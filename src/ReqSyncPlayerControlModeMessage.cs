/*
 * Sends the control mode as a single int, the whole body of the message, and Deserialize reads it
 * back the same way.
 */
using System.IO;

/// <summary>
/// The player's control mode (a ControllMode).
/// </summary>
public class ReqSyncPlayerControlModeMessage : Message {

    private int _type;

    public ReqSyncPlayerControlModeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// Any int passes through; this message does not check it against the mode values.
    /// </summary>
    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public override int GetId () {
        return 971101;
    }
}
