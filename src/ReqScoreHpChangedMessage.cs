/*
 * Carries a ball uid string and then a defense state int. Deserialize reads them in the same
 * order, so both methods must change together if a field is added.
 */
using System.IO;

/// <summary>
/// A trial ball hit the player; DefenseState 0 when it was defended.
/// </summary>
public class ReqScoreHpChangedMessage : Message {

    private string _ballUId;
    private int _defenseState;

    public ReqScoreHpChangedMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteString(stream, _ballUId);
        SerializeUtils.WriteInt(stream, _defenseState);
    }

    public override void Deserialize(Stream stream) {
        _ballUId = SerializeUtils.ReadString(stream);
        _defenseState = SerializeUtils.ReadInt(stream);
    }

    public string BallUId {
        get {
            return this._ballUId;
        }
        set {
            this._ballUId = value;
        }
    }

    /// <summary>
    /// Any value other than 0 is passed through as is; this message does no check on it.
    /// </summary>
    public int DefenseState {
        get {
            return this._defenseState;
        }
        set {
            this._defenseState = value;
        }
    }

    /// <summary>
    /// Returns the fixed id for this message type.
    /// </summary>
    public override int GetId () {
        return 963101;
    }
}
