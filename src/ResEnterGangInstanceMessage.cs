using System.IO;

/// <summary>
/// Reply to the gang instance entry: a StartGangActivityResult and the name of the player already
/// fighting. Id 909246.
/// </summary>
public class ResEnterGangInstanceMessage : Message
{
    private int _res;

    private string _fightingPlayerName;

    public ResEnterGangInstanceMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _res);
        SerializeUtils.WriteString(stream, _fightingPlayerName);
    }

    public override void Deserialize(Stream stream)
    {
        _res = SerializeUtils.ReadInt(stream);
        _fightingPlayerName = SerializeUtils.ReadString(stream);
    }

    public int Res
    {
        get { return _res; }
        set { _res = value; }
    }

    public string FightingPlayerName
    {
        get { return _fightingPlayerName; }
        set { _fightingPlayerName = value; }
    }

    public override int GetId()
    {
        return 909246;
    }
}
