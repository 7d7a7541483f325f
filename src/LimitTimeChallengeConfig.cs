/*
 * Holds one timed-challenge row: the Id key, Name and Desc as integers, LastMinute, a RewardItem
 * and a TargetSystem struct. The two struct fields are filled from text by ParseRewardItem and
 * ParseTargetSystem, each through ConfigLoader.ParseStruct.
 */
using UnityEngine;

[System.Serializable]
public class LimitTimeChallengeConfig
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _name;

	[SerializeField]
	private int _desc;

	[SerializeField]
	private RewardItem _rewardItem;

	[SerializeField]
	private int _lastMinute;

	[SerializeField]
	private TargetSystem _targetSystem;

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}

	public int Name
	{
		get
		{
			return this._name;
		}
		set
		{
			this._name = value;
		}
	}

	public int Desc
	{
		get
		{
			return this._desc;
		}
		set
		{
			this._desc = value;
		}
	}

	public RewardItem RewardItem
	{
		get
		{
			return this._rewardItem;
		}
		set
		{
			this._rewardItem = value;
		}
	}

	public int LastMinute
	{
		get
		{
			return this._lastMinute;
		}
		set
		{
			this._lastMinute = value;
		}
	}

	public TargetSystem TargetSystem
	{
		get
		{
			return this._targetSystem;
		}
		set
		{
			this._targetSystem = value;
		}
	}

	public void ParseRewardItem(string text)
	{
		// Each parse call replaces the whole struct and does not merge with a previous value.
		this._rewardItem = ConfigLoader.ParseStruct<RewardItem>(text);
	}

	public void ParseTargetSystem(string text)
	{
		this._targetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
	}
}
