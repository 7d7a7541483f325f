/*
 * A compact card for another player: nine scalars, then one embedded CharacterSimpleInfo, then the
 * arena team as a short count and that many beans. Serialize and Deserialize walk this order
 * identically. The single hero has no count, so the reader always expects exactly one bean in that
 * slot before the team count.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Another player's card: ids, name, levels, experience, fighting power, guild, arena rank, the shown hero and the arena team.
/// </summary>
public class PlayerSyncSimpleInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _playerExp;
	private int _vipLevel;
	private int _fighting;
	private long _gangId;
	private string _gangName;
	private int _arenaRank;
	/// <summary>
	/// Starts as an empty instance rather than null, so a fresh card still writes a hero bean in
	/// its slot.
	/// </summary>
	private CharacterSimpleInfo _characterSyncSimpleInfo = new CharacterSimpleInfo();
	private List<CharacterSimpleInfo> _arenaCharacters = new List<CharacterSimpleInfo>();

	public PlayerSyncSimpleInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _playerExp);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _arenaRank);
		// Written as a single bean with no count in front, unlike the team that follows.
		SerializeUtils.WriteBean(stream, _characterSyncSimpleInfo);
		SerializeUtils.WriteShort(stream, (short)_arenaCharacters.Count);
		foreach (var element in _arenaCharacters) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_playerExp = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_gangId = SerializeUtils.ReadLong(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_arenaRank = SerializeUtils.ReadInt(stream);
		// Replaced by whatever ReadBean returns, so a hero taken earlier from
		// CharacterSyncSimpleInfo no longer belongs to this object.
		_characterSyncSimpleInfo = SerializeUtils.ReadBean<CharacterSimpleInfo>(stream);
		// A fresh team list per read, so a list taken earlier from GetArenaCharacters keeps its
		// old entries.
		_arenaCharacters = new List<CharacterSimpleInfo>();
		int _arenaCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _arenaCharactersLength; i++) {
			_arenaCharacters.Add(SerializeUtils.ReadBean<CharacterSimpleInfo>(stream));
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
	public int PlayerExp {
		get { return _playerExp; }
		set { _playerExp = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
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
	public CharacterSimpleInfo CharacterSyncSimpleInfo {
		get { return _characterSyncSimpleInfo; }
		set { _characterSyncSimpleInfo = value; }
	}
	/// <summary>
	/// Returns the live team list, not a copy.
	/// </summary>
	public List<CharacterSimpleInfo> GetArenaCharacters() {
		return _arenaCharacters;
	}
	/// <summary>
	/// Keeps the caller's list by reference, so its later edits reach the next Serialize. Null here
	/// makes Serialize throw on Count.
	/// </summary>
	public void SetArenaCharacters(List<CharacterSimpleInfo> arenaCharacters) {
		_arenaCharacters = arenaCharacters;
	}
}
