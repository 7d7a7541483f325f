/*
 * Sends the trial id and then the character id, two ints in a fixed order. Deserialize reads them
 * in the same order, so swapping the writes would swap their meaning on the reading side.
 */
using System.IO;

/// <summary>
/// Starts a soul trial battle with one character; answered by ResStartSoulTrialMessage.
/// </summary>
public class ReqStartSoulTrialMessage : Message {

    private int _trialId;
    private int _characterId;

    public ReqStartSoulTrialMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _trialId);
        SerializeUtils.WriteInt(stream, _characterId);
    }

    public override void Deserialize(Stream stream) {
        _trialId = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
    }

    public int TrialId {
        get {
            return this._trialId;
        }
        set {
            this._trialId = value;
        }
    }

    /// <summary>
    /// Just one character goes in; there is no supporter list here.
    /// </summary>
    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public override int GetId () {
        return 963100;
    }
}
