/*
 * Carries a result code followed by a single MopReward bean. Deserialize reads the int first and
 * then replaces the bean field with the one read, mirroring Serialize.
 */
using System.IO;

/// <summary>
/// Reply to ReqMopUnlimitFightBattleMessage: Result 0 is success, with the rewards of the sweep. Id
/// 914280.
/// </summary>
public class ResMopUnlimitFightBattleMessage : Message
{
    private int _result;

    /// <summary>
    /// Starts as an empty MopReward so Serialize has a bean to write before the setter is used.
    /// Deserialize replaces it.
    /// </summary>
    private MopReward _baseRewardInfos = new MopReward();

    public ResMopUnlimitFightBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteBean(stream, _baseRewardInfos);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _baseRewardInfos = SerializeUtils.ReadBean<MopReward>(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public MopReward BaseRewardInfos
    {
        get { return _baseRewardInfos; }
        set { _baseRewardInfos = value; }
    }

    public override int GetId()
    {
        return 914280;
    }
}
