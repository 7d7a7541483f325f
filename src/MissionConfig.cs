/*
 * Holds one serializable mission record made of integer fields, an array of RewardItem and a
 * single RewardItem. Each value sits behind a plain get/set property over a [SerializeField]
 * backing field. The two Parse methods fill the struct-typed fields from text through
 * ConfigLoader, so plain ints can be set directly while the composite values go through these
 * methods.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionConfig  {
	[SerializeField]
	private int _configId;
	public int ConfigId
	{
		get
		{
			return _configId;
		}
		set
		{
			_configId = value;
		}
	}
	[SerializeField]
	private int _name;
	public int Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}
	[SerializeField]
	private int _describe;
	public int Describe
	{
		get
		{
			return _describe;
		}
		set
		{
			_describe = value;
		}
	}
	[SerializeField]
	private int _time;
	public int Time
	{
		get
		{
			return _time;
		}
		set
		{
			_time = value;
		}
	}
	[SerializeField]
	private int _level;
	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;
		}
	}
	[SerializeField]
	private int _resourceID;
	public int ResourceID
	{
		get
		{
			return _resourceID;
		}
		set
		{
			_resourceID = value;
		}
	}
	[SerializeField]
	private RewardItem[] _rewardItem;
	public RewardItem[] RewardItem
	{
		get
		{
			return _rewardItem;
		}
		set
		{
			_rewardItem = value;
		}
	}
	/// <summary>
	/// Replaces the whole reward array with what ConfigLoader.ParseArrayOfStruct returns for the
	/// text, and keeps none of the earlier contents.
	/// </summary>
	public void ParseRewardItem(string text)
	{	
		_rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
	[SerializeField]
	private RewardItem _chestItemId;
	public RewardItem ChestItemId
	{
		get
		{
			return _chestItemId;
		}
		set
		{
			_chestItemId = value;
		}
	}
	/// <summary>
	/// Uses the same pattern as ParseRewardItem, but parses a single struct through ParseStruct.
	/// </summary>
	public void ParseChestItemId(string text)
	{	
		_chestItemId = ConfigLoader.ParseStruct<RewardItem>(text);
	}
	[SerializeField]
	private int _characterType;
	public int CharacterType
	{
		get
		{
			return _characterType;
		}
		set
		{
			_characterType = value;
		}
	}
	[SerializeField]
	private int _sexType;
	public int SexType
	{
		get
		{
			return _sexType;
		}
		set
		{
			_sexType = value;
		}
	}
}
