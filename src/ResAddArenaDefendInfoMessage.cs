using System.IO;

/// <summary>
/// Pushes one new arena defence record, shown first in the list. Id 209140.
/// </summary>
public class ResAddArenaDefendInfoMessage : Message
{
    private ArenaDefendInfo _arenaDefendInfo = new ArenaDefendInfo();

    public ResAddArenaDefendInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _arenaDefendInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _arenaDefendInfo = SerializeUtils.ReadBean<ArenaDefendInfo>(stream);
    }

    public ArenaDefendInfo ArenaDefendInfo
    {
        get { return _arenaDefendInfo; }
        set { _arenaDefendInfo = value; }
    }

    public override int GetId()
    {
        return 209140;
    }
}
