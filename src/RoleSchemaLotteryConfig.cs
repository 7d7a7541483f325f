/*
 * Plain serializable row of three integers, Id, TextId and ItemId, which RoleSchemaLotteryConfigs
 * keys by Id.
 */
using System;

[Serializable]
public class RoleSchemaLotteryConfig
{
	[UnityEngine.SerializeField]
	private int _id;
	
	[UnityEngine.SerializeField]
	private int _textId;

	[UnityEngine.SerializeField]
	private int _itemId;

	public int Id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}
	
	public int TextId {
		get {
			return _textId;
		}
		set {
			_textId = value;
		}
	}
	
	public int ItemId {
		get {
			return _itemId;
		}
		set {
			_itemId = value;
		}
	}
}
