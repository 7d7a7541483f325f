/*
 * Carries three ints, the score, its colour code and the HP. They are written and read in that
 * fixed order, with nothing else on the wire.
 */
using System.IO;

/// <summary>
/// The trial score, its colour (a TrialColor) and the player's HP after a ball.
/// </summary>
public class ResScoreHpChangedMessage : Message {

    private int _score;
    /// <summary>
    /// Kept as a raw int code; nothing here checks it against a set of allowed values.
    /// </summary>
    private int _scoreColor;
    private int _ichigoTrialHp;

    public ResScoreHpChangedMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _score);
        SerializeUtils.WriteInt(stream, _scoreColor);
        SerializeUtils.WriteInt(stream, _ichigoTrialHp);
    }

    public override void Deserialize(Stream stream) {
        // The reads must mirror Serialize one for one; swapping any two would, for example, put
        // the HP into the score without any error.
        _score = SerializeUtils.ReadInt(stream);
        _scoreColor = SerializeUtils.ReadInt(stream);
        _ichigoTrialHp = SerializeUtils.ReadInt(stream);
    }

    public int Score {
        get {
            return this._score;
        }
        set {
            this._score = value;
        }
    }

    public int ScoreColor {
        get {
            return this._scoreColor;
        }
        set {
            this._scoreColor = value;
        }
    }

    public int IchigoTrialHp {
        get {
            return this._ichigoTrialHp;
        }
        set {
            this._ichigoTrialHp = value;
        }
    }

    public override int GetId () {
        return 963205;
    }
}
