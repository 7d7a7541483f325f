/*
 * Carries a progress update for one camp activity as five ints written and read in the same order:
 * id, numerator, reward state, rewarded times, left reward times. In CampInfo, left reward times
 * comes before rewarded times, so these two fields must not be copied across by position.
 */
using System.IO;

/// <summary>
/// A progress change of one camp activity: its id, the progress, the raw CampRewardState and the
/// reward counts.
/// </summary>
public class CampUpdateTrigger : IMessageSerialize
{
    private int _id;

    private int _numerator;

    private int _rewardState;

    private int _rewardedTimes;

    private int _leftRewardTimes;

    public CampUpdateTrigger() { }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _id);
        SerializeUtils.WriteInt(stream, _numerator);
        // RewardState stays a raw int here; nothing checks it against a valid enum value.
        SerializeUtils.WriteInt(stream, _rewardState);
        SerializeUtils.WriteInt(stream, _rewardedTimes);
        SerializeUtils.WriteInt(stream, _leftRewardTimes);
    }

    public void Deserialize(Stream stream)
    {
        _id = SerializeUtils.ReadInt(stream);
        _numerator = SerializeUtils.ReadInt(stream);
        _rewardState = SerializeUtils.ReadInt(stream);
        _rewardedTimes = SerializeUtils.ReadInt(stream);
        _leftRewardTimes = SerializeUtils.ReadInt(stream);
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
}
