/*
 * Carries a progress update for one extended camp activity: the same five ints in the same order
 * as CampUpdateTrigger, then two strings. Deserialize reads exactly what Serialize writes. Only
 * _ext1 and _ext2 travel here, so an update carries nothing for the third and fourth ext strings
 * of CampInfoExtend.
 */
using System.IO;

/// <summary>
/// A progress change of one extended camp activity: as CampUpdateTrigger, plus the first two ext
/// strings.
/// </summary>
public class CampUpdateTriggerExtend : IMessageSerialize
{
    private int _id;

    private int _numerator;

    private int _rewardState;

    private int _rewardedTimes;

    private int _leftRewardTimes;

    private string _ext1;

    private string _ext2;

    public CampUpdateTriggerExtend() { }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _id);
        SerializeUtils.WriteInt(stream, _numerator);
        SerializeUtils.WriteInt(stream, _rewardState);
        SerializeUtils.WriteInt(stream, _rewardedTimes);
        // As in CampUpdateTrigger, rewarded times goes before left reward times, the reverse of
        // the order in CampInfoExtend.
        SerializeUtils.WriteInt(stream, _leftRewardTimes);
        // The two strings follow the ints, so a reader using the CampUpdateTrigger layout would
        // stop after the fifth int and leave them unread.
        SerializeUtils.WriteString(stream, _ext1);
        SerializeUtils.WriteString(stream, _ext2);
    }

    public void Deserialize(Stream stream)
    {
        _id = SerializeUtils.ReadInt(stream);
        _numerator = SerializeUtils.ReadInt(stream);
        _rewardState = SerializeUtils.ReadInt(stream);
        _rewardedTimes = SerializeUtils.ReadInt(stream);
        _leftRewardTimes = SerializeUtils.ReadInt(stream);
        _ext1 = SerializeUtils.ReadString(stream);
        _ext2 = SerializeUtils.ReadString(stream);
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int Numerator
    {
        get { return _numerator; }
        set { _numerator = value; }
    }

    public int RewardState
    {
        get { return _rewardState; }
        set { _rewardState = value; }
    }

    public int RewardedTimes
    {
        get { return _rewardedTimes; }
        set { _rewardedTimes = value; }
    }

    public int LeftRewardTimes
    {
        get { return _leftRewardTimes; }
        set { _leftRewardTimes = value; }
    }

    public string Ext1
    {
        get { return _ext1; }
        set { _ext1 = value; }
    }

    public string Ext2
    {
        get { return _ext2; }
        set { _ext2 = value; }
    }
}
