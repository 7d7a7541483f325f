/*
 * Moves one escort reward entry through a message stream as three ints, with Serialize and
 * Deserialize using the same field order.
 */
using System.IO;

/// <summary>
/// The reward base of one system for the escort: System is a SystemType value.
/// </summary>
public class EscortRewardBase : IMessageSerialize {
	private int _system;
	private int _rewardId;
	private int _rewardNum;

	public EscortRewardBase() {
	}

	/// <summary>
	/// System, reward id, then count; Deserialize reads in this order, so a reorder here must be
	/// mirrored there.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _system);
		SerializeUtils.WriteInt(stream, _rewardId);
		SerializeUtils.WriteInt(stream, _rewardNum);
	}

	public void Deserialize(Stream stream) {
		_system = SerializeUtils.ReadInt(stream);
		_rewardId = SerializeUtils.ReadInt(stream);
		_rewardNum = SerializeUtils.ReadInt(stream);
	}

	public int System {
		get { return _system; }
		set { _system = value; }
	}

	public int RewardId {
		get { return _rewardId; }
		set { _rewardId = value; }
	}

	public int RewardNum {
		get { return _rewardNum; }
		set { _rewardNum = value; }
	}
}
