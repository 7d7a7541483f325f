/*
 * Carries the outcome of unlocking a character as two ints, the result code and then the character
 * id, always written and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqUnLockCharacterMessage; Result is an UnlockCharacterResult.
/// </summary>
public class ResUnLockCharacterMessage : Message {

    private int _result;
    private int _charId;

    public ResUnLockCharacterMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _charId);
    }

    /// <summary>
    /// Reads result before charId, matching Serialize, because swapping either side would put each
    /// value in the other's field.
    /// </summary>
    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _charId = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public int CharId {
        get {
            return this._charId;
        }
        set {
            this._charId = value;
        }
    }

    public override int GetId () {
        return 971200;
    }
}
