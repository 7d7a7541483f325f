/*
 * Carries the result of claiming a vip reward and the reward level as two ints, result first,
 * written and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqVipRewardMessage; Result 0 is success.
/// </summary>
public class ResVipRewardMessage : Message {

    private int _result;
    private int _rewardLevel;

    public ResVipRewardMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _rewardLevel);
    }

    /// <summary>
    /// Reads result and then rewardLevel, matching Serialize, and stores the level as sent whatever
    /// the result is.
    /// </summary>
    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _rewardLevel = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public int RewardLevel {
        get {
            return this._rewardLevel;
        }
        set {
            this._rewardLevel = value;
        }
    }

    public override int GetId () {
        return 970201;
    }
}
