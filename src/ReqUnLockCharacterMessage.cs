/*
 * Sends one character id as a single int, the whole body of the message, and Deserialize reads it
 * back the same way.
 */
using System.IO;

/// <summary>
/// Unlocks a character; answered by ResUnLockCharacterMessage.
/// </summary>
public class ReqUnLockCharacterMessage : Message {

    private int _charId;

    public ReqUnLockCharacterMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _charId);
    }

    public override void Deserialize(Stream stream) {
        _charId = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// The id is sent as given; no check is made on it here.
    /// </summary>
    public int CharId {
        get {
            return this._charId;
        }
        set {
            this._charId = value;
        }
    }

    public override int GetId () {
        return 971100;
    }
}
