/*
 * Holds one buff's state as six ints and round-trips them on a stream in declaration order.
 */
using System.IO;

/// <summary>
/// A global buff on the player or one hero: id, level, enhance factor (in ten-thousandths), time and uses left.
/// </summary>
public class BuffInfo : IMessageSerialize {
	private int _id;
	private int _characterId;
	private int _level;
	/// <summary>
	/// Example: 12000 is a factor of 12000 / 10000 = 1.2.
	/// </summary>
	private int _enhance;
	private int _timeLeft;
	private int _countLeft;

	public BuffInfo() {
	}

	/// <summary>
	/// The order id, characterId, level, enhance, timeLeft, countLeft is the wire layout.
	/// Deserialize reads the same order, and since every field is an int, a mismatch swaps values
	/// rather than failing.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _enhance);
		SerializeUtils.WriteInt(stream, _timeLeft);
		SerializeUtils.WriteInt(stream, _countLeft);
	}

	/// <summary>
	/// Every field is overwritten by the read.
	/// </summary>
	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_enhance = SerializeUtils.ReadInt(stream);
		_timeLeft = SerializeUtils.ReadInt(stream);
		_countLeft = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}
	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int Enhance {
		get { return _enhance; }
		set { _enhance = value; }
	}
	public int TimeLeft {
		get { return _timeLeft; }
		set { _timeLeft = value; }
	}
	public int CountLeft {
		get { return _countLeft; }
		set { _countLeft = value; }
	}
}
