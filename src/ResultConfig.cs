/*
 * Serializable result record of a config id, level, EnchanceType ids and a show amount, with Parse
 * methods turning text fields into these values through ConfigLoader.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ResultConfig
{
	[SerializeField]
	private int _configID;
	[SerializeField]
	private int _level;
	[SerializeField]
	private int[] _enchanceType;
	[SerializeField]
	private int _showAmount;

	public int ConfigID
	{
		get
		{
			return _configID;
		}
		set
		{
			_configID = value;
		}
	}

	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;
		}
	}

	public int[] EnchanceType
	{
		get
		{
			return _enchanceType;
		}
		set
		{
			_enchanceType = value;
		}
	}

	public int ShowAmount
	{
		get
		{
			return _showAmount;
		}
		set
		{
			_showAmount = value;
		}
	}

	public void ParseLevel(string text)
	{
		_level = ConfigLoader.ParseInt(text);
	}

	public void ParseShowAmount(string text)
	{
		_showAmount = ConfigLoader.ParseInt(text);
	}

	public void ParseEnchanceType(string text)
	{
		// Unlike the scalar fields, this one is split on semicolons into an int array.
		_enchanceType = ConfigLoader.Split(text, ';');
	}
}
