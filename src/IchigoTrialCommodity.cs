/*
 * Wire record of one trial shop commodity: its id and price as ints, then the items it grants as a
 * short count followed by ItemInfo beans, read back in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One commodity of the trial shop: its price in trial money and the items it gives.
/// </summary>
public class IchigoTrialCommodity : IMessageSerialize {
	private int _commodityId;
	private int _price;
	private List<ItemInfo> _itemList = new List<ItemInfo>();

	public IchigoTrialCommodity() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
		SerializeUtils.WriteInt(stream, _price);
		SerializeUtils.WriteShort(stream, (short)_itemList.Count);
		for (int i = 0; i < _itemList.Count; i++) {
			SerializeUtils.WriteBean(stream, _itemList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
		_itemList = new List<ItemInfo>();
		int _itemListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemListLength; i++) {
			_itemList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	/// <summary>
	/// Returns the live list and has no setter; Deserialize replaces it, so hold the object, not
	/// the list, across a decode.
	/// </summary>
	public List<ItemInfo> GetItemList() {
		return _itemList;
	}
}
