/*
 * Wraps one FightResultInfo as the whole body, written and read through the bean helpers of
 * SerializeUtils. The field starts as a new FightResultInfo, so Serialize has an object to write
 * even if the setter is never used.
 */
using System.IO;

/// <summary>
/// Reports the outcome of a battle; answered by ResEndBattleMessage. Id 901141.
/// </summary>
public class ReqEndBattleMessage : Message
{
    private FightResultInfo _fightResultInfo = new FightResultInfo();

    public ReqEndBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _fightResultInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _fightResultInfo = SerializeUtils.ReadBean<FightResultInfo>(stream);
    }

    public FightResultInfo FightResultInfo
    {
        get { return _fightResultInfo; }
        set { _fightResultInfo = value; }
    }

    public override int GetId()
    {
        return 901141;
    }
}
