/*
 * Carries one million-pool entry as four ints, written and read in one fixed order: id, reward
 * type, reward item, then number.
 */
using System.IO;

/// <summary>
/// One entry of the million pool: RewardType 2 is soul (Number of them), otherwise RewardItem is an item id.
/// </summary>
public class MillionBaseInfo : IMessageSerialize {
	private int _millionId;
	private int _rewardType;
	private int _rewardItem;
	private int _number;

	public MillionBaseInfo() {
	}

	/// <summary>
	/// This order is the wire layout. Deserialize, here or at the other end, must read the same
	/// four ints in this sequence.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _millionId);
		SerializeUtils.WriteInt(stream, _rewardType);
		SerializeUtils.WriteInt(stream, _rewardItem);
		SerializeUtils.WriteInt(stream, _number);
	}

	public void Deserialize(Stream stream) {
		_millionId = SerializeUtils.ReadInt(stream);
		_rewardType = SerializeUtils.ReadInt(stream);
		_rewardItem = SerializeUtils.ReadInt(stream);
		_number = SerializeUtils.ReadInt(stream);
	}

	public int MillionId {
		get { return _millionId; }
		set { _millionId = value; }
	}

	/// <summary>
	/// Nothing here checks RewardType against known values, so any int passes through unchanged.
	/// </summary>
	public int RewardType {
		get { return _rewardType; }
		set { _rewardType = value; }
	}

	public int RewardItem {
		get { return _rewardItem; }
		set { _rewardItem = value; }
	}

	public int Number {
		get { return _number; }
		set { _number = value; }
	}
}
