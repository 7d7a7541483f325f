/*
 * Holds one achievement's configuration row: ids for its name, description, icon and difficulty,
 * plus its completion condition, rewards, prerequisite achievement, target system and group. The
 * Parse methods turn raw text columns into the nested condition, reward array and target struct
 * through ConfigLoader; the plain int fields are set through the properties. AchievementCondition
 * carries the goal type, count and comparison mode, and derives the progress target from them.
 */
using UnityEngine;

[System.Serializable]
public class AchievementCondition
{
    public int type;
    public int count;
    public int compareType;

    /// <summary>
    /// The target is 1 for Range and NoReset comparisons and count otherwise. For example, count 5
    /// with Range gives 1, while count 5 with any other compareType gives 5.
    /// </summary>
    public int GetTargetCount()
    {
        return compareType == (int)AchievementCompareType.Range ||
               compareType == (int)AchievementCompareType.NoReset 
               ? 1 : count;
    }
}

[System.Serializable]
public class AchievementConfig
{
	[SerializeField] private int _id;
	[SerializeField] private int _name;
	[SerializeField] private int _desc;
	[SerializeField] private int _icon;
	[SerializeField] private int _difficulty;
	[SerializeField] private AchievementCondition _condition;
	[SerializeField] private RewardItem[] _rewardItem;
	/// <summary>
	/// Id of an achievement that must come before this one. A value of 0 means none, because
	/// InitNeedAchievementDic skips zero.
	/// </summary>
	[SerializeField] private int _needAchievement;
	[SerializeField] private TargetSystem _targetSystem;

	[SerializeField] private int _group;

	public void ParseCondition(string text)
	{
		_condition = ConfigLoader.Parse<AchievementCondition>(text);
	}

	public void ParseRewardItem(string text)
	{
		_rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}

	public void ParseTargetSystem(string text)
	{
		_targetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
	}

	public int Id { set { _id = value; } get{ return _id; } }
	public int Name { set { _name = value; } get{ return _name; } }
	public int Desc { set { _desc = value; } get{ return _desc; } }
	public int Icon { set { _icon = value; } get{ return _icon; } }
	public int Difficulty { set { _difficulty = value; } get{ return _difficulty; } }
	public AchievementCondition Condition { set { _condition = value; } get{ return _condition; } }
	public RewardItem[] RewardItem { set { _rewardItem = value; } get { return _rewardItem; } }
	public int NeedAchievement { set { _needAchievement = value; } get { return _needAchievement; } }
	public TargetSystem TargetSystem { set { _targetSystem = value; } get { return _targetSystem; } }
	public int Group { set { _group = value; } get { return _group; } }
}
