using System.IO;

/// <summary>
/// Seconds left before the trial map opens, to resync the countdown.
/// </summary>
public class ResSynIchigoTimeMessage : Message {

    private int _leftTime;

    public ResSynIchigoTimeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _leftTime);
    }

    public override void Deserialize(Stream stream) {
        _leftTime = SerializeUtils.ReadInt(stream);
    }

    public int LeftTime {
        get {
            return this._leftTime;
        }
        set {
            this._leftTime = value;
        }
    }

    public override int GetId () {
        return 963206;
    }
}
