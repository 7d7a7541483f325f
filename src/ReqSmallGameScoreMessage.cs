/*
 * Sends one score as a single int, the whole body of the message, and Deserialize reads it back
 * the same way.
 */
using System.IO;

/// <summary>
/// The score of a finished small game.
/// </summary>
public class ReqSmallGameScoreMessage : Message {

    private int _score;

    public ReqSmallGameScoreMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _score);
    }

    public override void Deserialize(Stream stream) {
        _score = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// Any int is sent as given; nothing here limits the range.
    /// </summary>
    public int Score {
        get {
            return this._score;
        }
        set {
            this._score = value;
        }
    }

    public override int GetId () {
        return 972100;
    }
}
