/*
 * Carries one TopArenaFightRecord bean as its whole body. The layout is the same as the top arena
 * record message, but it uses id 916280, so the id alone tells the two kinds apart.
 */
using System.IO;

/// <summary>
/// One new peerless fight record. Id 916280.
/// </summary>
public class ResOnePeerlessFightRecordMessage : Message
{
    private TopArenaFightRecord _fightRecord = new TopArenaFightRecord();

    public ResOnePeerlessFightRecordMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _fightRecord);
    }

    public override void Deserialize(Stream stream)
    {
        _fightRecord = SerializeUtils.ReadBean<TopArenaFightRecord>(stream);
    }

    public TopArenaFightRecord FightRecord
    {
        get { return _fightRecord; }
        set { _fightRecord = value; }
    }

    public override int GetId()
    {
        return 916280;
    }
}
