/*
 * Holds one gang battle setting row: integer limits, times and scores, plus three RewardItem
 * arrays. Each array is filled from config text by its Parse method.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GangBattleSetting{

	[SerializeField]
	private int _configID;
	[SerializeField]
	private int _registrationNum;
	[SerializeField]
	private int _challengeTimes;
	/// <summary>
	/// The array getters return the stored arrays themselves, so a caller that changes an element
	/// changes the setting.
	/// </summary>
	[SerializeField]
	private RewardItem[] _winningAward;
	[SerializeField]
	private RewardItem[] _failingAward;
	[SerializeField]
	private RewardItem[] _luckyGangRanking;
	[SerializeField]
	private int _openBattleLevel;
	[SerializeField]
	private int _levelId;
	[SerializeField]
	private int _fightTime;
    [SerializeField]
    private int _victoryScore;
    [SerializeField]
    private int _failScore;

	public int ConfigID { 
		get {return _configID;} 
		set {_configID = value;} 
	}
	public int RegistrationNum { 
		get {return _registrationNum;} 
		set {_registrationNum = value;} 
	}
	public int ChallengeTimes { 
		get {return _challengeTimes;} 
		set {_challengeTimes = value;} 
	}
	public RewardItem[] WinningAward { 
		get {return _winningAward;} 
		set {_winningAward = value;} 
	}
	public RewardItem[] FailingAward { 
		get {return _failingAward;} 
		set {_failingAward = value;} 
	}
	public RewardItem[] LuckyGangRanking { 
		get {return _luckyGangRanking;} 
		set {_luckyGangRanking = value;} 
	}
	public int OpenBattleLevel { 
		get {return _openBattleLevel;} 
		set {_openBattleLevel = value;} 
	}
	public int LevelId { 
		get {return _levelId;} 
		set {_levelId = value;} 
	}
	public int FightTime { 
		get {return _fightTime;} 
		set {_fightTime = value;} 
	}
    public int VictoryScore
    {
        get { return _victoryScore;}
        set { _victoryScore = value; }
    }
    public int FailScore
    {
        get { return _failScore; }
        set { _failScore = value; }
    }

    /// <summary>
    /// Each Parse call replaces the whole array with the struct array that ConfigLoader parses from
    /// text.
    /// </summary>
    public void ParseWinningAward(string text)
	{
		_winningAward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
	public void ParseFailingAward(string text)
	{
		_failingAward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
	public void ParseLuckyGangRanking(string text)
	{
		_luckyGangRanking = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
}
