/*
 * Sends two ints, the guild total first and the player total second, and reads them back in that
 * order.
 */
using System.IO;

/// <summary>
/// The guild's activity points (GangValue) and this player's total (Value). Id 909260.
/// </summary>
public class ResGangActivityMessage : Message {
	private int _gangValue;
	/// <summary>
	/// This is kept separately from the guild total, and the code does not relate the two values.
	/// </summary>
	private int _value;

	public ResGangActivityMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _gangValue);
		SerializeUtils.WriteInt(stream, _value);
	}

	public override void Deserialize(Stream stream) {
		_gangValue = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int GangValue {
		get { return _gangValue; }
		set { _gangValue = value; }
	}
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
	public override int GetId() {
		return 909260;
	}
}
