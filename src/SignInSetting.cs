/*
 * Holds one row of sign-in settings keyed by ConfigId: single int fields plus an int array, each
 * behind a get/set property.
 */
using System;
using UnityEngine;

[Serializable]
//签到-设置
public class SignInSetting
{
	[SerializeField]
	private int _configId;
	[SerializeField]
	private int _item;
	[SerializeField]
	private int _soul;
	[SerializeField]
	private int[] _rewardCharacter;
	[SerializeField]
	private int _needLevel;

	public int ConfigId
	{
		get { return _configId; }
		set { _configId= value; }
	}

	public int Item
	{
		get { return _item; }
		set { _item= value; }
	}

	public int Soul
	{
		get { return _soul; }
		set { _soul= value; }
	}

	public int[] RewardCharacter
	{
		get { return _rewardCharacter; }
		set { _rewardCharacter= value; }
	}

	public int NeedLevel
	{
		get { return _needLevel; }
		set { _needLevel= value; }
	}
	
	/// <summary>
	/// Splits the cell text on ';' through ConfigLoader.Split and replaces the whole array.
	/// </summary>
	public void ParseRewardCharacter(string text) 
	{
		_rewardCharacter = ConfigLoader.Split(text, ';');
	}

}
