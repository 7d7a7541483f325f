/*
 * Holds one gang battle award row: an ID, a rank band given by MinRank and MaxRank, and the
 * contribution and point amounts tied to that band, all as plain integers.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GangBattleAwardConfig{
	
	[SerializeField]
	private int _iD;
	[SerializeField]
	private int _minRank;
	[SerializeField]
	private int _maxRank;
	[SerializeField]
	private int _gangContribution;
	[SerializeField]
	private int _gangPoint;
	
	public int ID { 
		get {return _iD;} 
		set {_iD = value;} 
	}
	public int MinRank { 
		get {return _minRank;} 
		set {_minRank = value;} 
	}
	public int MaxRank { 
		get {return _maxRank;} 
		set {_maxRank = value;} 
	}
	public int GangContribution { 
		get {return _gangContribution;} 
		set {_gangContribution = value;} 
	}
	public int GangPoint { 
		get {return _gangPoint;} 
		set {_gangPoint = value;} 
	}
}
