using System.IO;

/// <summary>
/// One slot of a shop: slot index, the commodity in it and how many are left.
/// </summary>
public class ShopItemInfo : IMessageSerialize {
	private int _index;
	private int _shopItemId;
	private int _resNum;

	public ShopItemInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
		SerializeUtils.WriteInt(stream, _shopItemId);
		SerializeUtils.WriteInt(stream, _resNum);
	}

	public void Deserialize(Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
		_shopItemId = SerializeUtils.ReadInt(stream);
		_resNum = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}
	public int ShopItemId {
		get { return _shopItemId; }
		set { _shopItemId = value; }
	}
	public int ResNum {
		get { return _resNum; }
		set { _resNum = value; }
	}
}
