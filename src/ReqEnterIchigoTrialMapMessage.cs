using System.IO;

/// <summary>
/// Enters the Ichigo trial with a character; answered by ResEnterIchigoTrialMapMessage. Id 913142.
/// </summary>
public class ReqEnterIchigoTrialMapMessage : Message
{
    private int _charId;

    public ReqEnterIchigoTrialMapMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _charId);
    }

    public override void Deserialize(Stream stream)
    {
        _charId = SerializeUtils.ReadInt(stream);
    }

    public int CharId
    {
        get { return _charId; }
        set { _charId = value; }
    }

    public override int GetId()
    {
        return 913142;
    }
}
