/*
 * Holds one level row, filled by Unity serialization or by ConfigLoader: its Id key, several plain
 * integer fields, the three per-difficulty values that LevelConfigs.GetLevelDifficultId chooses
 * between, and a LevelPreCondition parsed from text.
 */
using UnityEngine;

[System.Serializable]
public class LevelConfig
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _serial;

	[SerializeField]
	private int _enemyId;

	[SerializeField]
	private int _levelName;

	/// <summary>
	/// LevelConfigs.GetLevelDifficultId returns Normal, Hard and Death for LevelDifficulty.Normal,
	/// Elite and Bleach respectively.
	/// </summary>
	[SerializeField]
	private int _normal;

	[SerializeField]
	private int _hard;

	[SerializeField]
	private int _death;

	[SerializeField]
	private int _assistCharacter;

	[SerializeField]
	private LevelPreCondition _preCondition;

	[SerializeField]
	private int _bonus;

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

	public int Serial
	{
		get
		{
			return this._serial;
		}
		set
		{
			this._serial = value;
		}
	}

	public int EnemyId
	{
		get
		{
			return this._enemyId;
		}
		set
		{
			this._enemyId = value;
		}
	}

	public int LevelName
	{
		get
		{
			return this._levelName;
		}
		set
		{
			this._levelName = value;
		}
	}

	public int Normal
	{
		get
		{
			return this._normal;
		}
		set
		{
			this._normal = value;
		}
	}

	public int Hard
	{
		get
		{
			return this._hard;
		}
		set
		{
			this._hard = value;
		}
	}

	public int Death
	{
		get
		{
			return this._death;
		}
		set
		{
			this._death = value;
		}
	}

	public int AssistCharacter
	{
		get
		{
			return this._assistCharacter;
		}
		set
		{
			this._assistCharacter = value;
		}
	}

	public LevelPreCondition PreCondition
	{
		get
		{
			return this._preCondition;
		}
		set
		{
			this._preCondition = value;
		}
	}

	public int Bonus
	{
		get
		{
			return this._bonus;
		}
		set
		{
			this._bonus = value;
		}
	}

	/// <summary>
	/// Parses the precondition text into a LevelPreCondition struct in one ConfigLoader.ParseStruct
	/// call, replacing any earlier value.
	/// </summary>
	public void ParsePreCondition(string text)
	{
		this._preCondition = ConfigLoader.ParseStruct<LevelPreCondition>(text);
	}
}
