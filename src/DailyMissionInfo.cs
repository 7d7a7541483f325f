using System.IO;

/// <summary>
/// Progress of one daily mission: Value counts towards the configured Count, Status is a
/// CondtionRewardMissionStatus value.
/// </summary>
public class DailyMissionInfo : IMessageSerialize {
	private int _missionId;
	private int _value;
	private int _status;

	public DailyMissionInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _value);
		SerializeUtils.WriteInt(stream, _status);
	}

	public void Deserialize(Stream stream) {
		_missionId = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
		_status = SerializeUtils.ReadInt(stream);
	}

	public int MissionId {
		get { return _missionId; }
		set { _missionId = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	public int Status {
		get { return _status; }
		set { _status = value; }
	}
}
