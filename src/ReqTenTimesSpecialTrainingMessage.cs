/*
 * Sends the character id and then the buff id, two ints in a fixed order. Deserialize reads them
 * in the same order, so swapping the writes would swap their meaning.
 */
using System.IO;

/// <summary>
/// Trains a character ten times with one buff; answered by ResTenTimesSpecialTrainingMessage.
/// </summary>
public class ReqTenTimesSpecialTrainingMessage : Message {

    private int _characterId;
    private int _buffId;

    public ReqTenTimesSpecialTrainingMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _characterId);
        // The message holds no repeat count; the ten rounds are not stated in the body.
        SerializeUtils.WriteInt(stream, _buffId);
    }

    public override void Deserialize(Stream stream) {
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public int BuffId {
        get {
            return this._buffId;
        }
        set {
            this._buffId = value;
        }
    }

    public override int GetId () {
        return 969100;
    }
}
