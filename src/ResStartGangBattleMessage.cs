/*
 * Carries only the int result of a gang battle start, written and read as one int, with a GetId
 * constant that no other reply here shares.
 */
using System.IO;

/// <summary>
/// Reply to ReqStartGangBattleMessage; Result 0 is success.
/// </summary>
public class ResStartGangBattleMessage : Message {

    private int _result;

    public ResStartGangBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public override int GetId () {
        return 966200;
    }
}
