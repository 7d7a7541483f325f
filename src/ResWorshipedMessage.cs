using System.IO;

/// <summary>
/// Whether the player was worshipped and has the reward to take (1) or not (0).
/// </summary>
public class ResWorshipedMessage : Message {

    private byte _worshiped;

    public ResWorshipedMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteByte(stream, _worshiped);
    }

    public override void Deserialize(Stream stream) {
        _worshiped = SerializeUtils.ReadByte(stream);
    }

    public byte Worshiped {
        get {
            return this._worshiped;
        }
        set {
            this._worshiped = value;
        }
    }

    public override int GetId () {
        return 966204;
    }
}
