/*
 * Holds the player's own top-arena state and moves it across the wire. Serialize writes seven ints
 * in a fixed order, then the used character ids as a short count followed by one int per id.
 * Deserialize reads the same sequence back and replaces the id list with a new one. The two
 * methods must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's top arena (warriors) state; HasOpponent and RewardToday are 0 or 1.
/// </summary>
public class TopArenaInfo : IMessageSerialize {
	private int _score;
	private int _oldScore;
	private int _grade;
	private int _hasOpponent;
	private int _rewardToday;
	private int _winTimesToday;
	private int _fightTimes;
	private List<int> _usedCharacterIds = new List<int>();

	public TopArenaInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _oldScore);
		SerializeUtils.WriteInt(stream, _grade);
		SerializeUtils.WriteInt(stream, _hasOpponent);
		SerializeUtils.WriteInt(stream, _rewardToday);
		SerializeUtils.WriteInt(stream, _winTimesToday);
		SerializeUtils.WriteInt(stream, _fightTimes);
		// The ids go out as plain ints rather than beans. The list has to stay within 32767
		// entries, because its count is written as a short.
		SerializeUtils.WriteShort(stream, (short)_usedCharacterIds.Count);
		for (int i = 0; i < _usedCharacterIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _usedCharacterIds[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
		_oldScore = SerializeUtils.ReadInt(stream);
		_grade = SerializeUtils.ReadInt(stream);
		_hasOpponent = SerializeUtils.ReadInt(stream);
		_rewardToday = SerializeUtils.ReadInt(stream);
		_winTimesToday = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		// A fresh list is built on every read, so a reference taken from GetUsedCharacterIds
		// before the read keeps pointing at the old ids.
		_usedCharacterIds = new List<int>();
		int _usedCharacterIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _usedCharacterIdsLength; i++) {
			_usedCharacterIds.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int OldScore {
		get { return _oldScore; }
		set { _oldScore = value; }
	}

	public int Grade {
		get { return _grade; }
		set { _grade = value; }
	}

	public int HasOpponent {
		get { return _hasOpponent; }
		set { _hasOpponent = value; }
	}

	public int RewardToday {
		get { return _rewardToday; }
		set { _rewardToday = value; }
	}

	public int WinTimesToday {
		get { return _winTimesToday; }
		set { _winTimesToday = value; }
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}

	/// <summary>
	/// Only a getter exists for this list, and it returns the live list. Callers add or remove ids
	/// on it directly, and those changes are what the next Serialize writes.
	/// </summary>
	public List<int> GetUsedCharacterIds() {
		return _usedCharacterIds;
	}
}
