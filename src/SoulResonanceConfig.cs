/*
 * Holds one soul resonance row keyed by ID: name and description numbers plus two int arrays, each
 * behind a get/set property.
 */
using System;
using UnityEngine;

[Serializable]
//魂技共鸣表
public class SoulResonanceConfig
{
	[SerializeField]
	private int _iD;
	[SerializeField]
	private int _name;
	[SerializeField]
	private int _desc;
	[SerializeField]
	private int[] _systemBuffId;
	[SerializeField]
	private int[] _passiveSkillId;

	public int ID
	{
		get { return _iD; }
		set { _iD= value; }
	}

	public int Name
	{
		get { return _name; }
		set { _name= value; }
	}

	public int Desc
	{
		get { return _desc; }
		set { _desc= value; }
	}

	public int[] SystemBuffId
	{
		get { return _systemBuffId; }
		set { _systemBuffId= value; }
	}

	public int[] PassiveSkillId
	{
		get { return _passiveSkillId; }
		set { _passiveSkillId= value; }
	}
	
	/// <summary>
	/// Both Parse methods split the cell on ';' through ConfigLoader.Split and replace the whole
	/// array.
	/// </summary>
	public void ParseSystemBuffId(string text) 
	{
		_systemBuffId = ConfigLoader.Split(text, ';');
	}

	public void ParsePassiveSkillId(string text) 
	{
		_passiveSkillId = ConfigLoader.Split(text, ';');
	}

}
