/*
 * Wire record of one dating girl: six ints in the order id, buff level, today's count, emotion,
 * current dress and cool-down, then the owned dress ids as a short count followed by ints.
 * Deserialize mirrors Serialize field for field, so both must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One dating girl: id, buff level, today's dates, emotion, current dress, cool-down and the dresses owned.
/// </summary>
public class GirlInfo : IMessageSerialize {
	private int _girlId;
	private int _buffLevel;
	private int _todayTimes;
	private int _emotion;
	private int _nowDress;
	private int _cdTime;
	private List<int> _dressIds = new List<int>();

	public GirlInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
		SerializeUtils.WriteInt(stream, _buffLevel);
		SerializeUtils.WriteInt(stream, _todayTimes);
		SerializeUtils.WriteInt(stream, _emotion);
		SerializeUtils.WriteInt(stream, _nowDress);
		SerializeUtils.WriteInt(stream, _cdTime);
		// The count goes first as a short so the reader knows how many ints follow; an empty list
		// writes only a zero count.
		SerializeUtils.WriteShort(stream, (short)_dressIds.Count);
		foreach (var element in _dressIds) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
		_buffLevel = SerializeUtils.ReadInt(stream);
		_todayTimes = SerializeUtils.ReadInt(stream);
		_emotion = SerializeUtils.ReadInt(stream);
		_nowDress = SerializeUtils.ReadInt(stream);
		_cdTime = SerializeUtils.ReadInt(stream);
		// A new list is built on every decode, so references handed out earlier by GetDressIds go
		// stale.
		_dressIds = new List<int>();
		int _dressIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _dressIdsLength; i++) {
			_dressIds.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}
	public int BuffLevel {
		get { return _buffLevel; }
		set { _buffLevel = value; }
	}
	public int TodayTimes {
		get { return _todayTimes; }
		set { _todayTimes = value; }
	}
	public int Emotion {
		get { return _emotion; }
		set { _emotion = value; }
	}
	public int NowDress {
		get { return _nowDress; }
		set { _nowDress = value; }
	}
	public int CdTime {
		get { return _cdTime; }
		set { _cdTime = value; }
	}
	/// <summary>
	/// Returns the live list, not a copy; SetDressIds likewise stores the caller's reference.
	/// </summary>
	public List<int> GetDressIds() {
		return _dressIds;
	}
	public void SetDressIds(List<int> dressIds) {
		_dressIds = dressIds;
	}
}
