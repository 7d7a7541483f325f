/*
 * Holds one daily activity reward row: an id, the activity amount it needs, and a reward list that
 * ParseReward fills from text through ConfigLoader.
 */
using System;

[Serializable]
public class DailyActiveRewardConfig 
{
    [UnityEngine.SerializeField]
    private int _id;//主键id

    [UnityEngine.SerializeField]
    private int _activeQuantity;//所需活跃度数量

    [UnityEngine.SerializeField]
    private RewardItem[] _reward;//奖励列表

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int ActiveQuantity
    {
        get { return _activeQuantity; }
        set { _activeQuantity = value; }
    }

    public RewardItem[] Reward
    {
        get { return _reward; }
        set { _reward = value; }
    }

    public void ParseReward(string text)
    {
        // Replaces the whole reward array, so any earlier rewards are dropped.
        _reward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}
