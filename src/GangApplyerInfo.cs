/*
 * Holds one applicant's record and moves it to and from a stream in a fixed order: a long id, the
 * name string, three ints, the long offline time, then three ints for the shown hero. Serialize
 * and Deserialize walk the fields in the same order, and the stream holds no field names, so that
 * order is the whole layout. Any field added, removed or moved must change both methods together,
 * or every later value is misread.
 */
using System.IO;

/// <summary>
/// A player applying to join the guild: id, name, levels, fighting power, offline time and the hero shown.
/// </summary>
public class GangApplyerInfo : IMessageSerialize {
	private long _playerId;
	private string _name;
	private int _level;
	private int _vipLevel;
	private int _fightPower;
	private long _offlineTime;
	private int _character;
	private int _stageLevel;
	private int _growthLevel;

	public GangApplyerInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fightPower);
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	/// <summary>
	/// Reads the fields in exactly the order Serialize wrote them and overwrites every one, so no
	/// value from an earlier state survives a reuse of the object.
	/// </summary>
	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fightPower = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_character = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public int FightPower {
		get { return _fightPower; }
		set { _fightPower = value; }
	}
	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}
	/// <summary>
	/// Character, StageLevel and GrowthLevel describe the one hero shown for the applicant and
	/// travel as the last three ints of the record.
	/// </summary>
	public int Character {
		get { return _character; }
		set { _character = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
