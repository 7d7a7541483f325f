/*
 * Serializable settings row of four integers plus two integer arrays, ContactRatio and Addition.
 * ParseContactRatio and ParseAddition fill those arrays by splitting config text on ';' through
 * ConfigLoader.Split. RoleSchemaSettings keys these rows by ConfigId.
 */
using System;

[Serializable]
public class RoleSchemaSetting
{
	[UnityEngine.SerializeField]
	private int _configId;
	
	[UnityEngine.SerializeField]
	private int _needLevel;
	
	[UnityEngine.SerializeField]
	private int _contactTimes;
	
	[UnityEngine.SerializeField]
	private int[] _contactRatio;
	
	[UnityEngine.SerializeField]
	private int[] _addition;
	
	[UnityEngine.SerializeField]
	private int _waitTime;

	public int ConfigId {
		get {
			return _configId;
		}
		set {
			_configId = value;
		}
	}
	
	public int NeedLevel {
		get {
			return _needLevel;
		}
		set {
			_needLevel = value;
		}
	}
	
	public int ContactTimes {
		get {
			return _contactTimes;
		}
		set {
			_contactTimes = value;
		}
	}
	
	public int[] ContactRatio {
		get {
			return _contactRatio;
		}
		set {
			_contactRatio = value;
		}
	}
	
	public int[] Addition {
		get {
			return _addition;
		}
		set {
			_addition = value;
		}
	}
	
	public int WaitTime {
		get {
			return _waitTime;
		}
		set {
			_waitTime = value;
		}
	}
	
	/// <summary>
	/// Each call replaces the whole array. The getter hands out that same array, so edits made
	/// through it change this row.
	/// </summary>
	public void ParseContactRatio (string text)
	{
		_contactRatio = ConfigLoader.Split(text, ';');
	}

	public void ParseAddition (string text)
	{
		_addition = ConfigLoader.Split(text, ';');
	}
}
