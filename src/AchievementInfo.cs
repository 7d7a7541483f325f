/*
 * Holds one achievement record and copies it to and from a stream as three ints: id, status,
 * value. Deserialize must read in the same order Serialize writes, or every later field shifts.
 */
using System.IO;

/// <summary>
/// One achievement: id, status and progress value.
/// </summary>
public class AchievementInfo : IMessageSerialize {
	private int _achieveId;
	private int _status;
	private int _value;

	public AchievementInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _achieveId);
		SerializeUtils.WriteInt(stream, _status);
		SerializeUtils.WriteInt(stream, _value);
	}

	public void Deserialize(Stream stream) {
		_achieveId = SerializeUtils.ReadInt(stream);
		_status = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int AchieveId {
		get { return _achieveId; }
		set { _achieveId = value; }
	}
	public int Status {
		get { return _status; }
		set { _status = value; }
	}
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
