/*
 * Carries one int, the world boss's HP left, as the message's only field, so Serialize and
 * Deserialize each move exactly one int.
 */
using System.IO;

/// <summary>
/// The world boss's HP left.
/// </summary>
public class ResWorldBossHPLeftMessage : Message {

    /// <summary>
    /// No range check is made; the value is kept as sent.
    /// </summary>
    private int _hpLeft;

    public ResWorldBossHPLeftMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _hpLeft);
    }

    public override void Deserialize(Stream stream) {
        _hpLeft = SerializeUtils.ReadInt(stream);
    }

    public int HpLeft {
        get {
            return this._hpLeft;
        }
        set {
            this._hpLeft = value;
        }
    }

    public override int GetId () {
        return 965203;
    }
}
