/*
 * Holds one lottery-character row of four integers, namely the Id key, Item, Ordinary and
 * Discount, serialized by Unity. It has no text parsers, so every field is a plain value.
 */
using UnityEngine;

[System.Serializable]
public class LotteryCharacterConfig
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _item;

	[SerializeField]
	private int _ordinary;

	[SerializeField]
	private int _discount;

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}

	public int Item
	{
		get
		{
			return this._item;
		}
		set
		{
			this._item = value;
		}
	}

	public int Ordinary
	{
		get
		{
			return this._ordinary;
		}
		set
		{
			this._ordinary = value;
		}
	}

	public int Discount
	{
		get
		{
			return this._discount;
		}
		set
		{
			this._discount = value;
		}
	}
}
