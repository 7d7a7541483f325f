/*
 * Carries the held items as ItemInfo beans. Serialize writes a short count and then each bean, and
 * Deserialize rebuilds the list from that layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every item the player holds, sent once after login. Id 205160.
/// </summary>
public class ResItemInfoMessage : Message {
	private List<ItemInfo> _itemInfos = new List<ItemInfo>();

	public ResItemInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_itemInfos.Count);
		foreach (var element in _itemInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// The list is rebuilt, so a list fetched earlier via GetItemInfos keeps its previous
		// items.
		_itemInfos = new List<ItemInfo>();
		int _itemInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemInfosLength; i++) {
			_itemInfos.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetItemInfos() {
		return _itemInfos;
	}
	public override int GetId() {
		return 205160;
	}
}
