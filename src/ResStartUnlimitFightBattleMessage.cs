/*
 * Carries only an int status for an UnlimitFight battle start, written and read as one int. Unlike
 * most replies here, its single field is named Status rather than Result.
 */
using System.IO;

/// <summary>
/// Reply to ReqStartUnlimitFightBattleMessage; Status 0 is success.
/// </summary>
public class ResStartUnlimitFightBattleMessage : Message {

    private int _status;

    public ResStartUnlimitFightBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _status);
    }

    public override void Deserialize(Stream stream) {
        _status = SerializeUtils.ReadInt(stream);
    }

    public int Status {
        get {
            return this._status;
        }
        set {
            this._status = value;
        }
    }

    public override int GetId () {
        return 967202;
    }
}
