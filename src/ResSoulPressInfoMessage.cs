/*
 * Carries two ints, a soul press id and the remaining effect time, written and read in that order.
 */
using System.IO;

/// <summary>
/// The soul press stage and the time its effect still lasts (0 when none).
/// </summary>
public class ResSoulPressInfoMessage : Message {

    private int _soulPressId;
    /// <summary>
    /// No time unit is fixed by this code, and negative values pass through unchecked.
    /// </summary>
    private int _effectLeftTime;

    public ResSoulPressInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _soulPressId);
        SerializeUtils.WriteInt(stream, _effectLeftTime);
    }

    public override void Deserialize(Stream stream) {
        // The id must be read before the time, matching Serialize.
        _soulPressId = SerializeUtils.ReadInt(stream);
        _effectLeftTime = SerializeUtils.ReadInt(stream);
    }

    public int SoulPressId {
        get {
            return this._soulPressId;
        }
        set {
            this._soulPressId = value;
        }
    }

    public int EffectLeftTime {
        get {
            return this._effectLeftTime;
        }
        set {
            this._effectLeftTime = value;
        }
    }

    public override int GetId () {
        return 962203;
    }
}
