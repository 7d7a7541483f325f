/*
 * Holds one row keyed by ModelID: an attribute block to add, an array of item requirements, and a
 * set of per-stat inherit ratios.
 */
using System;
using UnityEngine;

[Serializable]
//正义之骨表
public class SkeletonRighteousnessConfig
{
	[SerializeField]
	private int _modelID;
	[SerializeField]
	private CharacterAttributesMin _addattribute;
	[SerializeField]
	private ItemNeed[] _upGoldNum;
	[SerializeField]
	private InheritAttributesRatio _percentage;
	
	/// <summary>
	/// A plain value type with one int per stat. Because Percentage returns a copy, change a ratio
	/// by assigning a whole new struct to the property.
	/// </summary>
	[Serializable]
	public struct InheritAttributesRatio
	{
		public int atk;
		public int def;
		public int hp;
		public int sta;
		public int mp;
		public int crit;
	}	

	public int ModelID
	{
		get { return _modelID; }
		set { _modelID= value; }
	}

	public CharacterAttributesMin Addattribute
	{
		get { return _addattribute; }
		set { _addattribute= value; }
	}

	public ItemNeed[] UpGoldNum
	{
		get { return _upGoldNum; }
		set { _upGoldNum= value; }
	}

	public InheritAttributesRatio Percentage
	{
		get { return _percentage; }
		set { _percentage= value; }
	}
	
}
