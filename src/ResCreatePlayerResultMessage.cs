/*
 * Wraps one int error id, its only field, written and read as is under id 100104.
 */
using System.IO;

/// <summary>
/// Reply to ReqCreatePlayerMessage.
/// </summary>
public class ResCreatePlayerResultMessage : Message {
    private int _errId; // CreatePlayerResult: 0 success, 1 name taken, 2 illegal character, 3 unknown

    public ResCreatePlayerResultMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _errId);
    }

    public override void Deserialize(Stream stream) {
        // The value is stored without checking it against the listed codes, so an unlisted number
        // reaches ErrId unchanged.
        _errId = SerializeUtils.ReadInt(stream);
    }

    public int ErrId {
        get {
            return this._errId;
        }
        set {
            this._errId = value;
        }
    }

    public override int GetId () {
        return 100104;
    }
}
