/*
 * Carries a result code with the character id and soul ability id it applies to, as three ints in
 * a fixed order both ways.
 */
using System.IO;

/// <summary>
/// Reply to ReqSoulAbilityUpgradeMessage; Msg 0 is success.
/// </summary>
public class ResSoulAbilityUpgradeMessage : Message {

    /// <summary>
    /// Left at 0 unless set, which is the success value, so a blank message looks successful.
    /// </summary>
    private int _msg;
    private int _characterId;
    private int _soulabilityId;

    public ResSoulAbilityUpgradeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _msg);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _soulabilityId);
    }

    public override void Deserialize(Stream stream) {
        // The read order matches Serialize: result, character id, ability id; the two ids are not
        // told apart by anything else.
        _msg = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _soulabilityId = SerializeUtils.ReadInt(stream);
    }

    public int Msg {
        get {
            return this._msg;
        }
        set {
            this._msg = value;
        }
    }

    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public int SoulabilityId {
        get {
            return this._soulabilityId;
        }
        set {
            this._soulabilityId = value;
        }
    }

    public override int GetId () {
        return 962202;
    }
}
