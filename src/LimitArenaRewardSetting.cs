/*
 * Holds one arena reward row keyed by Id, with two LimitArenaReward arrays, one for battle and one
 * for wins, each parsed from text by its Parse method through ConfigLoader.ParseArrayOfStruct.
 */
using UnityEngine;

[System.Serializable]
public class LimitArenaRewardSetting
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private LimitArenaReward[] _battleReward;

	[SerializeField]
	private LimitArenaReward[] _winsReward;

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

	public LimitArenaReward[] BattleReward
	{
		get
		{
			return this._battleReward;
		}
		set
		{
			this._battleReward = value;
		}
	}

	public LimitArenaReward[] WinsReward
	{
		get
		{
			return this._winsReward;
		}
		set
		{
			this._winsReward = value;
		}
	}

	public void ParseBattleReward(string text)
	{
		this._battleReward = ConfigLoader.ParseArrayOfStruct<LimitArenaReward>(text);
	}

	/// <summary>
	/// Uses the same struct parser as ParseBattleReward, so both columns share one text format.
	/// </summary>
	public void ParseWinsReward(string text)
	{
		this._winsReward = ConfigLoader.ParseArrayOfStruct<LimitArenaReward>(text);
	}
}
