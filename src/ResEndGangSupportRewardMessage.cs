using System.IO;

/// <summary>
/// The gold earned by the gang support characters and how many supports it counts. Id 909245.
/// </summary>
public class ResEndGangSupportRewardMessage : Message
{
    private int _gold;

    private int _supportNum;

    public ResEndGangSupportRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _gold);
        SerializeUtils.WriteInt(stream, _supportNum);
    }

    public override void Deserialize(Stream stream)
    {
        _gold = SerializeUtils.ReadInt(stream);
        _supportNum = SerializeUtils.ReadInt(stream);
    }

    public int Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    public int SupportNum
    {
        get { return _supportNum; }
        set { _supportNum = value; }
    }

    public override int GetId()
    {
        return 909245;
    }
}
