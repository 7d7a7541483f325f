/*
 * Carries the items given to the player's wish as a 16-bit count and one ItemInfo bean each.
 * Deserialize builds a new list, and GetItemList returns that field itself.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The items given to the player's wish. Id 924260.
/// </summary>
public class ResGangGivenInfoMessage : Message {
	private List<ItemInfo> _itemList = new List<ItemInfo>();

	public ResGangGivenInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_itemList.Count);
		foreach (var element in _itemList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_itemList = new List<ItemInfo>();
		int _itemListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemListLength; i++) {
			_itemList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetItemList() {
		return _itemList;
	}
	public override int GetId() {
		return 924260;
	}
}
