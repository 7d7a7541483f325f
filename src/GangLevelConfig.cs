/*
 * Holds one gang level row: the level, its experience and description values, and a Privilege
 * array that ParseGangLevelPower fills from config text.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GangLevelConfig{
	
	[SerializeField]
	private int _gangLevel;
	[SerializeField]
	private int _gangLevelExp;
	[SerializeField]
	private int _gangLevelDesc;
	[SerializeField]
	private Privilege[] _gangLevelPower;
	
	public int GangLevel { 
		get {return _gangLevel;} 
		set {_gangLevel = value;} 
	}
	public int GangLevelExp { 
		get {return _gangLevelExp;} 
		set {_gangLevelExp = value;} 
	}
	public int GangLevelDesc { 
		get {return _gangLevelDesc;} 
		set {_gangLevelDesc = value;} 
	}
	public Privilege[] GangLevelPower { 
		get {return _gangLevelPower;} 
		set {_gangLevelPower = value;} 
	}
	
	/// <summary>
	/// Replaces the whole privilege array on each call rather than appending to it.
	/// </summary>
	public void ParseGangLevelPower(string text)
	{
		_gangLevelPower = ConfigLoader.ParseArrayOfStruct<Privilege>(text);
	}
}
