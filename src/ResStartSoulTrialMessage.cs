/*
 * Carries two ints, a success code then a trial id, written and read in that order. Both fields
 * are written unconditionally, so the trial id is always on the wire whatever the success code.
 */
using System.IO;

/// <summary>
/// Reply to ReqStartSoulTrialMessage; Success 0 means the battle may start.
/// </summary>
public class ResStartSoulTrialMessage : Message {

    private int _success;
    private int _trialId;

    public ResStartSoulTrialMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _success);
        SerializeUtils.WriteInt(stream, _trialId);
    }

    public override void Deserialize(Stream stream) {
        _success = SerializeUtils.ReadInt(stream);
        _trialId = SerializeUtils.ReadInt(stream);
    }

    public int Success {
        get {
            return this._success;
        }
        set {
            this._success = value;
        }
    }

    public int TrialId {
        get {
            return this._trialId;
        }
        set {
            this._trialId = value;
        }
    }

    public override int GetId () {
        return 963203;
    }
}
