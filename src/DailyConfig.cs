/*
 * Describes one daily task row: its id, sort order, int values for name and description, count,
 * needed level, target system, quick-complete cost, activity value and rewards. Unity serializes
 * the private fields through SerializeField, and the two Parse methods fill the struct-typed
 * fields from text via ConfigLoader.
 */
using System;

[Serializable]
public class DailyConfig 
{
    [UnityEngine.SerializeField]
    private int _id;//主键id

    [UnityEngine.SerializeField]
    private int _order;//排序

    [UnityEngine.SerializeField]
    private int _name;//任务名称

    [UnityEngine.SerializeField]
    private int _desc;//任务描述

    [UnityEngine.SerializeField]
    private int _count;//任务个数

    [UnityEngine.SerializeField]
    private RewardItem[] _rewardItem;//奖励列表

    [UnityEngine.SerializeField]
    private int _needLevel; //任务需要的渡劫等级

    [UnityEngine.SerializeField]
    private TargetSystem _targetSystem;//任务对应的功能系统

    [UnityEngine.SerializeField]
    private int _quickCompleteCost;

    [UnityEngine.SerializeField]
    private int _activeQuantity;//活跃度

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int Order
    {
        get { return _order; }
        set { _order = value; }
    }

    /// <summary>
    /// Name and Desc are stored as ints, not strings, so callers get a number back rather than
    /// text.
    /// </summary>
    public int Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int Desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public RewardItem[] RewardItem
    {
        get { return _rewardItem; }
        set { _rewardItem = value; }
    }

    public int NeedLevel
    {
        get { return _needLevel; }
        set { _needLevel = value; }
    }

    public TargetSystem TargetSystem
    {
        get { return _targetSystem; }
        set { _targetSystem = value; }
    }

    public int QuickCompleteCost
    {
        get { return _quickCompleteCost; }
        set { _quickCompleteCost = value; }
    }

    public int ActiveQuantity
    {
        get { return _activeQuantity; }
        set { _activeQuantity = value; }
    }

    public void ParseRewardItem(string text)
    {
        // Overwrites the whole reward array with whatever ConfigLoader parses from text.
        _rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

    public void ParseTargetSystem(string text)
    {
        // Parses a single TargetSystem value rather than an array, replacing the previous one.
        _targetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
    }
}
