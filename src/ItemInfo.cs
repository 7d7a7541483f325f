using System.IO;

/// <summary>
/// One item stack: the item id, how many, and its validity (0 for items that never expire).
/// </summary>
public class ItemInfo : IMessageSerialize {
	private int _itemId;
	private int _itemCount;
	private int _validity;

	public ItemInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
		SerializeUtils.WriteInt(stream, _validity);
	}

	public void Deserialize(Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
		_validity = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}
	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}
	public int Validity {
		get { return _validity; }
		set { _validity = value; }
	}
}
