/*
 * Holds one gang bag row as nine integer fields. Each field is serialized through [SerializeField]
 * and exposed by a matching read-write property that does no checks or conversions.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GangBagConfig{

	[SerializeField]
	private int _id;
	[SerializeField]
	private int _soulCost;
	[SerializeField]
	private int _bagCopy;
	[SerializeField]
	private int _rewardAmount;
	[SerializeField]
	private int _existTime;
	[SerializeField]
	private int _addEnergy;
	[SerializeField]
	private int _extraEnergy;
	[SerializeField]
	private int _vipLevel;
	[SerializeField]
	private int _contributionReward;
	
	/// <summary>
	/// Setters accept any int, negatives included; no range is enforced here.
	/// </summary>
	public int Id { 
		get {return _id;} 
		set {_id = value;} 
	}
	public int SoulCost { 
		get {return _soulCost;} 
		set {_soulCost = value;} 
	}
	public int BagCopy { 
		get {return _bagCopy;} 
		set {_bagCopy = value;} 
	}
	public int RewardAmount { 
		get {return _rewardAmount;} 
		set {_rewardAmount = value;} 
	}
	public int ExistTime { 
		get {return _existTime;} 
		set {_existTime = value;} 
	}
	public int AddEnergy { 
		get {return _addEnergy;} 
		set {_addEnergy = value;} 
	}
	public int ExtraEnergy { 
		get {return _extraEnergy;} 
		set {_extraEnergy = value;} 
	}
	public int VipLevel { 
		get {return _vipLevel;} 
		set {_vipLevel = value;} 
	}
	public int ContributionReward { 
		get {return _contributionReward;} 
		set {_contributionReward = value;} 
	}
}
