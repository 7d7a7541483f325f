/*
 * Wire record of one drawn item: the id, then the count, as ints. It has the same two-int layout
 * as ItemRewardInfo, so bytes written by either type decode the same way in the other.
 */
using System.IO;

/// <summary>
/// One item drawn from the lottery.
/// </summary>
public class LotteryRewardItem : IMessageSerialize {
	private int _itemId;
	private int _itemCount;

	public LotteryRewardItem() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
	}

	public void Deserialize(Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}
	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}
}
