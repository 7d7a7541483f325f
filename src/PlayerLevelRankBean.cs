/*
 * One row of the level ranking, serialized as twelve scalar fields followed by the arena team,
 * which is a short count and that many CharacterSimpleInfo beans. Both methods walk the fields in
 * the same order, and Deserialize always builds a new team list. The team can be read live through
 * GetArenaCharacters or replaced whole through SetArenaCharacters.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One entry of the player level ranking: rank, player, guild, the hero shown and the arena team.
/// </summary>
public class PlayerLevelRankBean : IMessageSerialize {
	private int _rank;
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _vipLevel;
	private int _fightPower;
	/// <summary>
	/// GangId is a long written between FightPower and GangName. Its type must match on both sides,
	/// or every later field shifts.
	/// </summary>
	private long _gangId;
	private string _gangName;
	private int _arenaRank;
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	/// <summary>
	/// Starts empty, so a fresh bean serializes with a zero-length team.
	/// </summary>
	private List<CharacterSimpleInfo> _arenaCharacters = new List<CharacterSimpleInfo>();

	public PlayerLevelRankBean() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fightPower);
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _arenaRank);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		// The team is framed by a 16-bit count, so at most 32767 members fit. A team of 5 writes
		// 5, then five CharacterSimpleInfo beans.
		SerializeUtils.WriteShort(stream, (short)_arenaCharacters.Count);
		foreach (var element in _arenaCharacters) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fightPower = SerializeUtils.ReadInt(stream);
		_gangId = SerializeUtils.ReadLong(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_arenaRank = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a list passed in earlier through SetArenaCharacters
		// is left untouched and is no longer held here.
		_arenaCharacters = new List<CharacterSimpleInfo>();
		// A zero count leaves the team empty, which is the last field of the record.
		int _arenaCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _arenaCharactersLength; i++) {
			_arenaCharacters.Add(SerializeUtils.ReadBean<CharacterSimpleInfo>(stream));
		}
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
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
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public int FightPower {
		get { return _fightPower; }
		set { _fightPower = value; }
	}
	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}
	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}
	public int ArenaRank {
		get { return _arenaRank; }
		set { _arenaRank = value; }
	}
	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
	/// <summary>
	/// Returns the live list, so edits by the caller reach the next Serialize.
	/// </summary>
	public List<CharacterSimpleInfo> GetArenaCharacters() {
		return _arenaCharacters;
	}
	/// <summary>
	/// Stores the caller's list itself, so later edits by the caller show up in Serialize. Passing
	/// null makes Serialize throw when it reads Count.
	/// </summary>
	public void SetArenaCharacters(List<CharacterSimpleInfo> arenaCharacters) {
		_arenaCharacters = arenaCharacters;
	}
}
