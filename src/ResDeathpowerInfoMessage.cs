using System.IO;

/// <summary>
/// The current death power id (one above the local config id). Id 905240.
/// </summary>
public class ResDeathpowerInfoMessage : Message
{
    private int _curPowerId;

    public ResDeathpowerInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _curPowerId);
    }

    public override void Deserialize(Stream stream)
    {
        _curPowerId = SerializeUtils.ReadInt(stream);
    }

    public int CurPowerId
    {
        get { return _curPowerId; }
        set { _curPowerId = value; }
    }

    public override int GetId()
    {
        return 905240;
    }
}
