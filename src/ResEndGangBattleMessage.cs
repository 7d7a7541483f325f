using System.IO;

/// <summary>
/// End of a gang battle: Result 0 is a win. Id 909244.
/// </summary>
public class ResEndGangBattleMessage : Message
{
    private int _result;

    public ResEndGangBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 909244;
    }
}
