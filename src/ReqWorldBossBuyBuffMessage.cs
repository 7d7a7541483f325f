using System.IO;

/// <summary>
/// Buys a world boss buff; Type 1 buys with gold, 0 (the default) with soul. Answered by ResWorldBossBuyBuffMessage.
/// </summary>
public class ReqWorldBossBuyBuffMessage : Message {

    private int _type;

    public ReqWorldBossBuyBuffMessage()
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
        return 965100;
    }
}
