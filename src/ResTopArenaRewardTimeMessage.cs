/*
 * Carries one int, the seconds left until the top arena settlement, as the message's only field,
 * so Serialize and Deserialize each move exactly one int.
 */
using System.IO;

/// <summary>
/// Seconds until the top arena settlement.
/// </summary>
public class ResTopArenaRewardTimeMessage : Message {

    /// <summary>
    /// Holds zero until set or read.
    /// </summary>
    private int _seconds;

    public ResTopArenaRewardTimeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _seconds);
    }

    public override void Deserialize(Stream stream) {
        _seconds = SerializeUtils.ReadInt(stream);
    }

    public int Seconds {
        get {
            return this._seconds;
        }
        set {
            this._seconds = value;
        }
    }

    public override int GetId () {
        return 964205;
    }
}
