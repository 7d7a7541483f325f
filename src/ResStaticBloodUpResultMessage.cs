/*
 * Carries three ints in fixed order: the result, the character id and the static blood id.
 * Serialize and Deserialize walk the same sequence, so the ids reach the receiver whatever the
 * result code.
 */
using System.IO;

/// <summary>
/// Reply to ReqStaticBloodLevelUpMessage; Result 0 is success.
/// </summary>
public class ResStaticBloodUpResultMessage : Message {

    private int _result;
    /// <summary>
    /// Both ids are plain ints with no check here, so 0 or a negative value passes through
    /// unchanged.
    /// </summary>
    private int _characterId;
    private int _staticBloodId;

    public ResStaticBloodUpResultMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _staticBloodId);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _staticBloodId = SerializeUtils.ReadInt(stream);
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

    public int StaticBloodId {
        get {
            return this._staticBloodId;
        }
        set {
            this._staticBloodId = value;
        }
    }

    public override int GetId () {
        return 969204;
    }
}
