/*
 * Describes one applied member for the guild battle and nests two counted lists of child records.
 * Serialize writes the member's long id, name and four ints, then a short count followed by each
 * GangBattleFightCharacterInfo, then a short count followed by each
 * GangBattleFightSoulResonanceInfo; Deserialize reads the same sequence back. The lists have only
 * getters that return the stored list, so callers fill them in place before Serialize.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One guild member applied to the guild battle, with the fighters and soul resonances he fights with.
/// </summary>
public class GangBattleFighterInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _fighting;
	private int _fightTimes;
	private int _winTimes;
	private List<GangBattleFightCharacterInfo> _fightCharacterInfos = new List<GangBattleFightCharacterInfo>();
	private List<GangBattleFightSoulResonanceInfo> _soulResonanceInfos = new List<GangBattleFightSoulResonanceInfo>();

	public GangBattleFighterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		SerializeUtils.WriteInt(stream, _fightTimes);
		SerializeUtils.WriteInt(stream, _winTimes);
		// The count is cast to short, so a list must hold at most 32767 entries for the prefix to
		// match the beans that follow.
		SerializeUtils.WriteShort(stream, (short)_fightCharacterInfos.Count);
		for (int i = 0; i < _fightCharacterInfos.Count; i++) {
			SerializeUtils.WriteBean(stream, _fightCharacterInfos[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_soulResonanceInfos.Count);
		for (int i = 0; i < _soulResonanceInfos.Count; i++) {
			SerializeUtils.WriteBean(stream, _soulResonanceInfos[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
		// A fresh list replaces the old one instead of clearing it, so a list fetched earlier
		// through GetFightCharacterInfos keeps its old contents and no longer belongs to this
		// object.
		_fightCharacterInfos = new List<GangBattleFightCharacterInfo>();
		// A zero or negative count makes the loop run no times and leaves the list empty.
		int _fightCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharacterInfosLength; i++) {
			_fightCharacterInfos.Add(SerializeUtils.ReadBean<GangBattleFightCharacterInfo>(stream));
		}
		_soulResonanceInfos = new List<GangBattleFightSoulResonanceInfo>();
		int _soulResonanceInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulResonanceInfosLength; i++) {
			_soulResonanceInfos.Add(SerializeUtils.ReadBean<GangBattleFightSoulResonanceInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}

	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}

	/// <summary>
	/// Returns the stored list itself, not a copy; adding to it changes what the next Serialize
	/// writes.
	/// </summary>
	public List<GangBattleFightCharacterInfo> GetFightCharacterInfos() {
		return _fightCharacterInfos;
	}

	public List<GangBattleFightSoulResonanceInfo> GetSoulResonanceInfos() {
		return _soulResonanceInfos;
	}
}
