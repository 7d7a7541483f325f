/*
 * Carries one fight record across the wire through IMessageSerialize. Serialize writes each field
 * in a fixed order, and Deserialize must read them back in exactly that order, because the stream
 * holds no field names. The two fighters are nested beans that SerializeUtils.WriteBean and
 * ReadBean handle, and the properties let callers read or replace any field.
 */
using System.IO;

/// <summary>
/// One top-arena fight record: id, both fighters, result text, win flag (1 = win), score change and time since the fight.
/// </summary>
public class TopArenaFightRecord : IMessageSerialize {
	private long _recordId;
	/// <summary>
	/// Both fighters start as empty objects, so a newly built record can be serialized without
	/// setting them first. Deserialize replaces both with the beans it reads.
	/// </summary>
	private TopArenaFightersInfo _myCharacter = new TopArenaFightersInfo();
	private TopArenaFightersInfo _oppoCharacter = new TopArenaFightersInfo();
	private int _isWin;
	private int _scoreChange;
	private int _fightTime;
	private string _result;

	public TopArenaFightRecord() {
	}

	public void Serialize(Stream stream) {
		// This order is the wire format: a long id, two fighter beans, three ints, then the result
		// string. Reordering these calls here or in Deserialize breaks decoding.
		SerializeUtils.WriteLong(stream, _recordId);
		SerializeUtils.WriteBean(stream, _myCharacter);
		SerializeUtils.WriteBean(stream, _oppoCharacter);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _scoreChange);
		SerializeUtils.WriteInt(stream, _fightTime);
		SerializeUtils.WriteString(stream, _result);
	}

	public void Deserialize(Stream stream) {
		_recordId = SerializeUtils.ReadLong(stream);
		_myCharacter = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
		_oppoCharacter = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_scoreChange = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadString(stream);
	}

	public long RecordId {
		get { return _recordId; }
		set { _recordId = value; }
	}
	public TopArenaFightersInfo MyCharacter {
		get { return _myCharacter; }
		set { _myCharacter = value; }
	}
	public TopArenaFightersInfo OppoCharacter {
		get { return _oppoCharacter; }
		set { _oppoCharacter = value; }
	}
	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}
	public int ScoreChange {
		get { return _scoreChange; }
		set { _scoreChange = value; }
	}
	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}
	public string Result {
		get { return _result; }
		set { _result = value; }
	}
}
