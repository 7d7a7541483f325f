/*
 * Carries one TopArenaFightRecord bean, the same layout the peerless record message uses. Only the
 * id 916290 sets the two apart, and Deserialize replaces the field with the bean read.
 */
using System.IO;

/// <summary>
/// One new top arena fight record. Id 916290.
/// </summary>
public class ResOneTopArenaFightRecordMessage : Message
{
    private TopArenaFightRecord _fightRecord = new TopArenaFightRecord();

    public ResOneTopArenaFightRecordMessage() { }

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
        return 916290;
    }
}
