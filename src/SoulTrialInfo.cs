/*
 * Holds the player's soul trial state as four plain ints, with no checks on their values.
 * Serialize and Deserialize move them to and from a stream in one fixed order.
 */
using System.IO;

/// <summary>
/// The player's soul trial: the highest trial passed, resets used, and 1 once its reward / mop-up is taken.
/// </summary>
public class SoulTrialInfo : IMessageSerialize {
	private int _maxId;
	private int _count;
	private int _reward;
	private int _moped;

	public SoulTrialInfo() {
	}

	public void Serialize(Stream stream) {
		// Write order must match the read order in Deserialize, or every later value lands in the
		// wrong field.
		SerializeUtils.WriteInt(stream, _maxId);
		SerializeUtils.WriteInt(stream, _count);
		SerializeUtils.WriteInt(stream, _reward);
		SerializeUtils.WriteInt(stream, _moped);
	}

	public void Deserialize(Stream stream) {
		_maxId = SerializeUtils.ReadInt(stream);
		_count = SerializeUtils.ReadInt(stream);
		_reward = SerializeUtils.ReadInt(stream);
		_moped = SerializeUtils.ReadInt(stream);
	}

	public int MaxId {
		get { return _maxId; }
		set { _maxId = value; }
	}

	public int Count {
		get { return _count; }
		set { _count = value; }
	}

	public int Reward {
		get { return _reward; }
		set { _reward = value; }
	}

	public int Moped {
		get { return _moped; }
		set { _moped = value; }
	}
}
