/*
 * Serializable record with two ints and an IdPair. ParseResourceID rebuilds the IdPair from text
 * through ConfigLoader.ParseStruct and replaces any previous value.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionLevelConfig  {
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
	private int _nameID;
	public int NameID
	{
		get
		{
			return _nameID;
		}
		set
		{
			_nameID = value;
		}
	}
	[SerializeField]
	private IdPair _resourceID;
	public IdPair ResourceID
	{
		get
		{
			return _resourceID;
		}
		set
		{
			_resourceID = value;
		}
	}
	public void ParseResourceID(string text)
	{	
		_resourceID = ConfigLoader.ParseStruct<IdPair>(text);
	}
}
