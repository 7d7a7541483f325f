/*
 * Holds one arena setting row: the Id key, the ActiveLevel, MaxWin and MaxLose integers, a
 * LimitArenaRules array and a refresh-cost int array. The last two are filled from text by the
 * Parse methods.
 */
using UnityEngine;

[System.Serializable]
public class LimitArenaSetting
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _activeLevel;

	[SerializeField]
	private LimitArenaRules[] _rules;

	[SerializeField]
	private int _maxWin;

	[SerializeField]
	private int _maxLose;

	[SerializeField]
	private int[] _refreshCost;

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

	public int ActiveLevel
	{
		get
		{
			return this._activeLevel;
		}
		set
		{
			this._activeLevel = value;
		}
	}

	public LimitArenaRules[] Rules
	{
		get
		{
			return this._rules;
		}
		set
		{
			this._rules = value;
		}
	}

	public int MaxWin
	{
		get
		{
			return this._maxWin;
		}
		set
		{
			this._maxWin = value;
		}
	}

	public int MaxLose
	{
		get
		{
			return this._maxLose;
		}
		set
		{
			this._maxLose = value;
		}
	}

	public int[] RefreshCost
	{
		get
		{
			return this._refreshCost;
		}
		set
		{
			this._refreshCost = value;
		}
	}

	public void ParseRules(string text)
	{
		// Rules come from ConfigLoader.ParseArrayOfStruct, one LimitArenaRules per entry in the
		// text.
		this._rules = ConfigLoader.ParseArrayOfStruct<LimitArenaRules>(text);
	}

	public void ParseRefreshCost(string text)
	{
		// RefreshCost is split on semicolons into plain ints.
		this._refreshCost = ConfigLoader.Split(text, ';');
	}
}
