/*
 * Holds one item's configuration as Unity-serialized private fields, each exposed through a plain
 * get/set property. Loading code can fill the fields either through those setters or through the
 * Parse methods, which take raw text. The flags count as true only for the text "1". The struct
 * and array fields are parsed by ConfigLoader.
 */
using System;
using UnityEngine;

/// <summary>
/// Item config.
/// </summary>
[Serializable]
public class ItemConfig
{
	
	[SerializeField]
	private int _itemID;

	[SerializeField]
	private int _itemName;

	[SerializeField]
	private int _itemType;

	[SerializeField]
	private int _itemBaseType;

	[SerializeField]
	private bool _canUse;

	[SerializeField]
	private bool _canUseMulity;

	[SerializeField]
	private int _maxcount;

	[SerializeField]
	private TargetSystem[] _dropLink;

	[SerializeField]
	private int _itemDescribe;

	[SerializeField]
	private int _itemRank;

	[SerializeField]
	private int _price;

	[SerializeField]
	private StageUpNeed _character;

	[SerializeField]
	private TargetSystem _useTargetSystem;

    public int ItemID
	{
		get { return _itemID; }

		set { _itemID = value; }
	}

	public int ItemName
	{
		get { return _itemName; }

		set { _itemName = value; }
	}

	public int ItemType
	{
		get { return _itemType; }

		set { _itemType = value; }
	}

	public int ItemBaseType
	{
		get { return _itemBaseType; }

		set { _itemBaseType = value; }
	}

	public bool CanUse
	{
		get { return _canUse; }

		set { _canUse = value; }
	}

	public bool CanUseMulity
	{
		get { return _canUseMulity; }

		set { _canUseMulity = value; }
	}

	public int Maxcount
	{
		get { return _maxcount; }

		set { _maxcount = value; }
	}

	/// <summary>
	/// The whole array reference is returned and replaced, so callers share the same array instance
	/// as this config.
	/// </summary>
	public TargetSystem[] DropLink
	{
		get { return _dropLink; }

		set { _dropLink = value; }
	}

	public int ItemDescribe
	{
		get { return _itemDescribe; }

		set { _itemDescribe = value; }
	}

	public int ItemRank
	{
		get { return _itemRank; }

		set { _itemRank = value; }
	}

	public int Price
	{
		get { return _price; }

		set { _price = value; }
	}

	public StageUpNeed Character
	{
		get { return _character; }

		set { _character = value; }
	}

	public TargetSystem UseTargetSystem
	{
		get { return _useTargetSystem; }

		set { _useTargetSystem = value; }
	}

	/// <summary>
	/// Only the exact string "1" yields true; "0", "true", " 1", an empty string or null all give
	/// false.
	/// </summary>
	public void ParseCanUse(string text)
	{
		_canUse = text == "1";
	}

	/// <summary>
	/// Same rule as ParseCanUse: only the exact text "1" sets the flag.
	/// </summary>
	public void ParseCanUseMulity(string text)
	{
		_canUseMulity = text == "1";
	}

	/// <summary>
	/// The whole struct is overwritten with whatever ConfigLoader.ParseStruct returns for this
	/// text.
	/// </summary>
	public void ParseUseTargetSystem(string text)
	{
		_useTargetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
	}

	/// <summary>
	/// The previous array is discarded and replaced by the parsed one.
	/// </summary>
	public void ParseDropLink(string text)
	{
		_dropLink = ConfigLoader.ParseArrayOfStruct<TargetSystem>(text);
	}

	public void ParseCharacter(string text)
	{
		_character = ConfigLoader.ParseStruct<StageUpNeed>(text);
	}
}
