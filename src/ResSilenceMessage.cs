using System.IO;

/// <summary>
/// How long the player may not chat, in milliseconds; 0 lifts the silence.
/// </summary>
public class ResSilenceMessage : Message {

    private int _silenceDuration;

    public ResSilenceMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _silenceDuration);
    }

    public override void Deserialize(Stream stream) {
        _silenceDuration = SerializeUtils.ReadInt(stream);
    }

    public int SilenceDuration {
        get {
            return this._silenceDuration;
        }
        set {
            this._silenceDuration = value;
        }
    }

    public override int GetId () {
        return 961204;
    }
}
