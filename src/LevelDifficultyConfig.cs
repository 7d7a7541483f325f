/*
 * Holds one row per level and difficulty: cost, money and exp values, star conditions, revealed
 * item ids and FirstRevealItem structs. Several array and struct fields are filled from text by
 * the Parse methods through ConfigLoader. GetStarIndex finds a star condition's position in the
 * EvaluateStar array.
 */
using UnityEngine;

[System.Serializable]
public class LevelDifficultyConfig
{
	/// <summary>
	/// Id packs the level id and difficulty as levelId * 10 + difficulty + 1, which is the key that
	/// LevelDifficultyConfigs.GetLevelDifficutyConfig builds.
	/// </summary>
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _cost;

	[SerializeField]
	private int _preLevelCost;

	[SerializeField]
	private int _money;

	[SerializeField]
	private int _exp;

	[SerializeField]
	private int _randomReward;

	[SerializeField]
	private int _rankTime;

	[SerializeField]
	private EvaluateCondition[] _evaluateStar;

	[SerializeField]
	private int[] _revealItem;

	[SerializeField]
	private FirstRevealItem[] _firstRevealItem;

	[SerializeField]
	private int _minAtk;

	[SerializeField]
	private int _tempCharacter;

	[SerializeField]
	private int _recommendFightAbility;

	[SerializeField]
	private int _victoryTargetTextID;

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

	public int Cost
	{
		get
		{
			return this._cost;
		}
		set
		{
			this._cost = value;
		}
	}

	public int PreLevelCost
	{
		get
		{
			return this._preLevelCost;
		}
		set
		{
			this._preLevelCost = value;
		}
	}

	public int Money
	{
		get
		{
			return this._money;
		}
		set
		{
			this._money = value;
		}
	}

	public int Exp
	{
		get
		{
			return this._exp;
		}
		set
		{
			this._exp = value;
		}
	}

	public int RandomReward
	{
		get
		{
			return this._randomReward;
		}
		set
		{
			this._randomReward = value;
		}
	}

	public int RankTime
	{
		get
		{
			return this._rankTime;
		}
		set
		{
			this._rankTime = value;
		}
	}

	public EvaluateCondition[] EvaluateStar
	{
		get
		{
			return this._evaluateStar;
		}
		set
		{
			this._evaluateStar = value;
		}
	}

	public int[] RevealItem
	{
		get
		{
			return this._revealItem;
		}
		set
		{
			this._revealItem = value;
		}
	}

	public FirstRevealItem[] FirstRevealItem
	{
		get
		{
			return this._firstRevealItem;
		}
		set
		{
			this._firstRevealItem = value;
		}
	}

	public int MinAtk
	{
		get
		{
			return this._minAtk;
		}
		set
		{
			this._minAtk = value;
		}
	}

	public int TempCharacter
	{
		get
		{
			return this._tempCharacter;
		}
		set
		{
			this._tempCharacter = value;
		}
	}

	public int RecommendFightAbility
	{
		get
		{
			return this._recommendFightAbility;
		}
		set
		{
			this._recommendFightAbility = value;
		}
	}

	public int VictoryTargetTextID
	{
		get
		{
			return this._victoryTargetTextID;
		}
		set
		{
			this._victoryTargetTextID = value;
		}
	}

	public void ParseRevealItem(string text)
	{
		// Splits semicolon-separated text into the int array.
		this._revealItem = ConfigLoader.Split(text, ';');
	}

	public void ParseFirstRevealItem(string text)
	{
		// Parses text into a FirstRevealItem array with ConfigLoader.ParseArrayOfStruct;
		// EvaluateStar is parsed the same way.
		this._firstRevealItem = ConfigLoader.ParseArrayOfStruct<FirstRevealItem>(text);
	}

	/// <summary>
	/// RankTime is the only scalar field in this class with its own parser, read through
	/// ConfigLoader.ParseInt.
	/// </summary>
	public void ParseRankTime(string text)
	{
		this._rankTime = ConfigLoader.ParseInt(text);
	}

	public void ParseEvaluateStar(string text)
	{
		this._evaluateStar = ConfigLoader.ParseArrayOfStruct<EvaluateCondition>(text);
	}

	/// <summary>
	/// A linear search that returns the index of the first condition whose type equals starType, or
	/// -1 when none matches. An empty array gives -1, and a null array throws
	/// NullReferenceException.
	/// </summary>
	public int GetStarIndex(int starType)
	{
		// 遍历评价条件
		EvaluateCondition[] evaluateStar = this._evaluateStar;
		for (int i = 0; i < evaluateStar.Length; i = i + 1)
		{
			if (starType == evaluateStar[i].type)
			{
				return i;
			}
		}
		return -1;
	}
}
