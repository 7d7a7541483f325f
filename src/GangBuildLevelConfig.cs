/*
 * Describes one gang building level: the experience and gang level it needs, reward items,
 * privileges, and description ids. The two arrays are filled from config text by the Parse
 * methods.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GangBuildLevelConfig{

	[SerializeField]
	private int _buildID;
	[SerializeField]
	private int _buildExp;
	[SerializeField]
	private int _needGangLevel;
	[SerializeField]
	private RewardItem[] _rewardItem;
	[SerializeField]
	private Privilege[] _privilege;
	[SerializeField]
	private int _descID;
    [SerializeField]
    private int _effectDesc;
	
	public int BuildID { 
		get {return _buildID;} 
		set {_buildID = value;} 
	}
	public int BuildExp { 
		get {return _buildExp;} 
		set {_buildExp = value;} 
	}
	public int NeedGangLevel { 
		get {return _needGangLevel;} 
		set {_needGangLevel = value;} 
	}
	public RewardItem[] RewardItem { 
		get {return _rewardItem;} 
		set {_rewardItem = value;} 
	}
	public Privilege[] Privilege { 
		get {return _privilege;} 
		set {_privilege = value;} 
	}
	public int DescID { 
		get {return _descID;} 
		set {_descID = value;} 
	}
    public int EffectDesc
    {
        get { return _effectDesc; }
        set { _effectDesc = value; }
    }
	/// <summary>
	/// Packs a building id and a level into one id: buildId 3, level 7 gives 3 * 100 + 7 = 307.
	/// Levels must stay within 0 to 99, or ids collide; for example 2 and 100 gives 300, the same
	/// as 3 and 0.
	/// </summary>
	public static int GetConfigId(int buildId,int level){
		return buildId * 100 + level;
	}
	
	/// <summary>
	/// Each Parse call replaces the whole array with what ConfigLoader parses from the text.
	/// </summary>
	public void ParseRewardItem(string text)
	{
		_rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
	public void ParsePrivilege(string text)
	{
		_privilege = ConfigLoader.ParseArrayOfStruct<Privilege>(text);
	}
}
