/*
 * Serializable pair of a commodity type id and a string id; CommodityTypeID is the key
 * RechargeCommoditySettings indexes it by.
 */
using UnityEngine;

[System.Serializable]
public class RechargeCommoditySetting
{
	[SerializeField]
	private int _commodityTypeID;

	[SerializeField]
	private int _stringID;

	public int CommodityTypeID
	{
		get
		{
			return _commodityTypeID;
		}
		set
		{
			_commodityTypeID = value;
		}
	}

	public int StringID
	{
		get
		{
			return _stringID;
		}
		set
		{
			_stringID = value;
		}
	}
}
