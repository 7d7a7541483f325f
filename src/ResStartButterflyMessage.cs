/*
 * Carries the int result of a butterfly start as its single field, written and read as one int.
 * Any value other than 0 is passed on unchanged for the caller to interpret.
 */
using System.IO;

/// <summary>
/// Reply to ReqStartButterflyMessage; Result 0 is success, else a ServerStartButterflyResult.
/// </summary>
public class ResStartButterflyMessage : Message {

    private int _result;

    public ResStartButterflyMessage()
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
        return 968200;
    }
}
