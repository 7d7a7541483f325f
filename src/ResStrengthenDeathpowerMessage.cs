/*
 * Carries a single int named Msg as the whole outcome of a Deathpower strengthen; it is written
 * and read as one int with no other fields.
 */
using System.IO;

/// <summary>
/// Reply to ReqStrengthenDeathpowerMessage; Msg 0 is success.
/// </summary>
public class ResStrengthenDeathpowerMessage : Message {

    private int _msg;

    public ResStrengthenDeathpowerMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _msg);
    }

    public override void Deserialize(Stream stream) {
        _msg = SerializeUtils.ReadInt(stream);
    }

    public int Msg {
        get {
            return this._msg;
        }
        set {
            this._msg = value;
        }
    }

    public override int GetId () {
        return 969205;
    }
}
