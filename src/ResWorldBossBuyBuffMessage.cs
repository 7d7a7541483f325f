/*
 * Carries the result of buying a world boss buff and the new buff level as two ints, result first,
 * in the same order for writing and reading.
 */
using System.IO;

/// <summary>
/// Reply to ReqWorldBossBuyBuffMessage; Result 0 is success, with the new buff level.
/// </summary>
public class ResWorldBossBuyBuffMessage : Message {

    private int _result;
    /// <summary>
    /// Kept as sent, since the code does not compare it with the result; a caller reads it whatever
    /// Result says.
    /// </summary>
    private int _buffLevel;

    public ResWorldBossBuyBuffMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _buffLevel);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _buffLevel = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public int BuffLevel {
        get {
            return this._buffLevel;
        }
        set {
            this._buffLevel = value;
        }
    }

    public override int GetId () {
        return 965201;
    }
}
