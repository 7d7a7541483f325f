/*
 * Carries only the int result of a top arena battle start, written and read as one int; GetId
 * returns the constant unique to this reply type.
 */
using System.IO;

/// <summary>
/// Reply to ReqStartTopArenaBattleMessage; Result 0 is success.
/// </summary>
public class ResStartTopArenaBattleMessage : Message {

    private int _result;

    public ResStartTopArenaBattleMessage()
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
        return 964200;
    }
}
