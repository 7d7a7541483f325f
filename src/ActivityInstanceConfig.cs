/*
 * Holds one activity instance row: required player level, name, opponent, level and background
 * ids, boss and reward-preview id lists, two time values, a recommended fight ability and two
 * ratios. The two Parse methods fill the array fields from text columns by passing them to
 * ConfigLoader.Split with ';' as the separator. Every other field is set through its property.
 */
using UnityEngine;

[System.Serializable]
public class ActivityInstanceConfig
{

	[SerializeField] private int _id;
	[SerializeField] private int _needPlayerLevel;
	[SerializeField] private int _name;
	[SerializeField] private int _opponent;
	[SerializeField] private int _levelID;
	[SerializeField] private int _backId;
	/// <summary>
	/// Filled by ParseBossId, and null until that method or the BossId setter has run.
	/// </summary>
	[SerializeField] private int[] _bossId;
	[SerializeField] private int _freeTime;
	[SerializeField] private int _battleTime;
	/// <summary>
	/// Filled by ParseRewardPreview, which uses the same ';' separator as the boss ids.
	/// </summary>
	[SerializeField] private int[] _rewardPreview;
	[SerializeField] private int _recommendFightAbility;
	[SerializeField] private int _baseRatio;
	[SerializeField] private int _levelRatio;

	public void ParseBossId(string text)
	{
		_bossId= ConfigLoader.Split(text, ';');
	}

	public void ParseRewardPreview(string text)
	{
		_rewardPreview= ConfigLoader.Split(text, ';');
	}

	public int Id { set { _id = value; } get{ return _id; } }
	public int NeedPlayerLevel { set { _needPlayerLevel = value; } get{ return _needPlayerLevel; } }
	public int Name { set { _name = value; } get{ return _name; } }
	public int Opponent { set { _opponent = value; } get{ return _opponent; } }
	public int LevelID { set { _levelID = value; } get{ return _levelID; } }
	public int BackId { set { _backId = value; } get{ return _backId; } }
	public int[] BossId { set { _bossId = value; } get{ return _bossId; } }
	public int FreeTime { set { _freeTime = value; } get{ return _freeTime; } }
	public int BattleTime { set { _battleTime = value; } get{ return _battleTime; } }
	/// <summary>
	/// The array is handed out by reference, not copied.
	/// </summary>
	public int[] RewardPreview { set { _rewardPreview = value; } get{ return _rewardPreview; } }
	public int RecommendFightAbility { set { _recommendFightAbility = value; } get{ return _recommendFightAbility; } }
	public int BaseRatio { set { _baseRatio = value; } get{ return _baseRatio; } }
	public int LevelRatio { set { _levelRatio = value; } get{ return _levelRatio; } }
}
