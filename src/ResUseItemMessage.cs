using System.IO;

/// <summary>
/// Reply to ReqUseItemMessage; State 0 is success, anything else an error code.
/// </summary>
public class ResUseItemMessage : Message {

    private int _state;

    public ResUseItemMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _state);
    }

    public override void Deserialize(Stream stream) {
        _state = SerializeUtils.ReadInt(stream);
    }

    public int State {
        get {
            return this._state;
        }
        set {
            this._state = value;
        }
    }

    public override int GetId () {
        return 960202;
    }
}
