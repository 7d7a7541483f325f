using System.IO;

/// <summary>
/// Pays to clear an escort cooldown of the given type. Id 810141.
/// </summary>
public class ReqClearChageTimeMessage : Message
{
    private int _type;

    public ReqClearChageTimeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream)
    {
        _type = SerializeUtils.ReadInt(stream);
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public override int GetId()
    {
        return 810141;
    }
}
