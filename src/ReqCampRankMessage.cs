using System.IO;

/// <summary>
/// Asks for the ranking of one rank type; answered by ResCampRankMessage. Id 903140.
/// </summary>
public class ReqCampRankMessage : Message
{
    private int _type;

    public ReqCampRankMessage() { }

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
        return 903140;
    }
}
