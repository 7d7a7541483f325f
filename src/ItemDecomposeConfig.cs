/*
 * Stores one item-decomposition row: an integer ID that the collection uses as its key, and the
 * RewardItem granted, which ParseDecompositionReceiveItem fills from text through
 * ConfigLoader.ParseStruct.
 */
using UnityEngine;

[System.Serializable]
public class ItemDecomposeConfig
{
	[SerializeField]
	private int _iD;

	[SerializeField]
	private RewardItem _decompositionReceiveItem;

	public int ID
	{
		get
		{
			return this._iD;
		}
		set
		{
			this._iD = value;
		}
	}

	public RewardItem DecompositionReceiveItem
	{
		get
		{
			return this._decompositionReceiveItem;
		}
		set
		{
			this._decompositionReceiveItem = value;
		}
	}

	public void ParseDecompositionReceiveItem(string text)
	{
		this._decompositionReceiveItem = ConfigLoader.ParseStruct<RewardItem>(text);
	}
}
