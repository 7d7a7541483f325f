/*
 * Serializable settings record of integer fields plus an array of CharacterQualityScore, each
 * exposed through a get/set property over a [SerializeField] field. ParseCharacterQualityScore
 * fills that array from text with ConfigLoader.ParseArray, while the RewardItem array in
 * MissionConfig uses ParseArrayOfStruct.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionSetting  {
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
	private int _requireLevel;
	public int RequireLevel
	{
		get
		{
			return _requireLevel;
		}
		set
		{
			_requireLevel = value;
		}
	}
	[SerializeField]
	private int _clearCDCost;
	public int ClearCDCost
	{
		get
		{
			return _clearCDCost;
		}
		set
		{
			_clearCDCost = value;
		}
	}
	[SerializeField]
	private int _refreshTime;
	public int RefreshTime
	{
		get
		{
			return _refreshTime;
		}
		set
		{
			_refreshTime = value;
		}
	}
	[SerializeField]
	private int _receivedTime;
	public int ReceivedTime
	{
		get
		{
			return _receivedTime;
		}
		set
		{
			_receivedTime = value;
		}
	}
	[SerializeField]
	private int _cDTime;
	public int CDTime
	{
		get
		{
			return _cDTime;
		}
		set
		{
			_cDTime = value;
		}
	}
	[SerializeField]
	private int _accelerate;
	public int Accelerate
	{
		get
		{
			return _accelerate;
		}
		set
		{
			_accelerate = value;
		}
	}
	[SerializeField]
	private CharacterQualityScore[] _characterQualityScore;
	public CharacterQualityScore[] CharacterQualityScore
	{
		get
		{
			return _characterQualityScore;
		}
		set
		{
			_characterQualityScore = value;
		}
	}
	/// <summary>
	/// Overwrites the array with the parsed result, so any array set earlier through the property
	/// is dropped.
	/// </summary>
	public void ParseCharacterQualityScore(string text)
	{	
		_characterQualityScore = ConfigLoader.ParseArray<CharacterQualityScore>(text);
	}
}
