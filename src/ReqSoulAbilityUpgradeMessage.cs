/*
 * Sends the character id and then the soul ability id, two ints in a fixed order. Deserialize
 * reads them in the same order, so swapping the writes would swap the meaning on the other side.
 */
using System.IO;

/// <summary>
/// Upgrades one soul ability of a character; answered by ResSoulAbilityUpgradeMessage.
/// </summary>
public class ReqSoulAbilityUpgradeMessage : Message {

    private int _characterId;
    /// <summary>
    /// Names the single ability to raise; only one ability goes in each message.
    /// </summary>
    private int _soulabilityId;

    public ReqSoulAbilityUpgradeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _soulabilityId);
    }

    public override void Deserialize(Stream stream) {
        _characterId = SerializeUtils.ReadInt(stream);
        _soulabilityId = SerializeUtils.ReadInt(stream);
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
        return 962100;
    }
}
