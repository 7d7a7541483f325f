/*
 * Holds one gang building row: its BuildID plus integer type and icon values.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GangBuildConfig{
	
	[SerializeField]
	private int _buildID;
	[SerializeField]
	private int _type;
	[SerializeField]
	private int _icon;
	
	public int BuildID { 
		get {return _buildID;} 
		set {_buildID = value;} 
	}
	public int Type { 
		get {return _type;} 
		set {_type = value;} 
	}
	public int Icon { 
		get {return _icon;} 
		set {_icon = value;} 
	}
}
