/*
 * Reports the outcome of raising a character's growth level as three ints: result, character id
 * and new growth level, written and read in that fixed order.
 */
using System.IO;

/// <summary>
/// Reply to ReqUpCharacterGrowthLevelMessage; Result 0 is success, with the character's new growth level.
/// </summary>
public class ResUpCharacterGrowthLevelMessage : Message {

    private int _result;
    private int _characterId;
    private int _growthLevel;

    public ResUpCharacterGrowthLevelMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _growthLevel);
    }

    /// <summary>
    /// Reads the fields in the order Serialize wrote them, so adding a field means adding it at the
    /// same position in both methods.
    /// </summary>
    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _growthLevel = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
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

    /// <summary>
    /// Holds the level as sent, with no check against a range.
    /// </summary>
    public int GrowthLevel {
        get {
            return this._growthLevel;
        }
        set {
            this._growthLevel = value;
        }
    }

    public override int GetId () {
        return 222230;
    }
}
