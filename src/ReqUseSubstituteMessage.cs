using System.IO;

/// <summary>
/// Uses a special training substitute of one type; answered by ResUseSubstituteMessage.
/// </summary>
public class ReqUseSubstituteMessage : Message {

    private int _type;

    public ReqUseSubstituteMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public override int GetId () {
        return 969101;
    }
}
