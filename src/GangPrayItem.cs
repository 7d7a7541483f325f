using System.IO;

/// <summary>
/// The item of a guild wish: how many were given so far out of MaxCount.
/// </summary>
public class GangPrayItem : IMessageSerialize {
	private int _itemId;
	private int _itemCount;
	private int _maxCount;

	public GangPrayItem() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
		SerializeUtils.WriteInt(stream, _maxCount);
	}

	public void Deserialize(Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
		_maxCount = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}

	public int MaxCount {
		get { return _maxCount; }
		set { _maxCount = value; }
	}
}
