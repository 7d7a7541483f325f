/*
 * Carries one shop entry between client and server. Serialize writes four ints (_id, _price,
 * _conut, _exchangedTimes), then a short item count, then each ItemInfo bean. Deserialize reads
 * them back in that same order, so a field added to one method must go in at the same place in the
 * other.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One commodity of the crush score shop. Conut is the number of exchanges allowed, ExchangedTimes
/// the ones done.
/// </summary>
public class PopExchangeInfo : IMessageSerialize {
	private int _id;
	private int _price;
	private int _conut;
	private int _exchangedTimes;
	private List<ItemInfo> _itemList = new List<ItemInfo>();

	public PopExchangeInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _price);
		SerializeUtils.WriteInt(stream, _conut);
		SerializeUtils.WriteInt(stream, _exchangedTimes);
		// The cast keeps counts up to 32767, and Deserialize reads exactly this many beans after
		// it.
		SerializeUtils.WriteShort(stream, (short)_itemList.Count);
		for (int i = 0; i < _itemList.Count; i++) {
			SerializeUtils.WriteBean(stream, _itemList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
		_conut = SerializeUtils.ReadInt(stream);
		_exchangedTimes = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a second Deserialize never appends to earlier items,
		// and a list taken from GetItemList before the call keeps its contents.
		_itemList = new List<ItemInfo>();
		int _itemListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemListLength; i++) {
			_itemList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	public int Conut {
		get { return _conut; }
		set { _conut = value; }
	}

	public int ExchangedTimes {
		get { return _exchangedTimes; }
		set { _exchangedTimes = value; }
	}

	public List<ItemInfo> GetItemList() {
		return _itemList;
	}
}
