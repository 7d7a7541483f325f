/*
 * Wire record of the current limit arena opponent: server name and player name as strings, level
 * and skeleton stage as ints, then the fighters as a short count followed by
 * ArenaFightCharacterInfo beans. Deserialize reads the same fields in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The current opponent of the limit arena and his fighters.
/// </summary>
public class LimitArenaOpponentInfo : IMessageSerialize {
	/// <summary>
	/// The two strings have no initializer, so they are null until they are set or decoded;
	/// Serialize passes whatever they hold to WriteString.
	/// </summary>
	private string _serverName;
	private string _playerName;
	private int _playerLevel;
	private int _skeletonStage;
	private List<ArenaFightCharacterInfo> _fightCharacters = new List<ArenaFightCharacterInfo>();

	public LimitArenaOpponentInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		SerializeUtils.WriteShort(stream, (short)_fightCharacters.Count);
		for (int i = 0; i < _fightCharacters.Count; i++) {
			SerializeUtils.WriteBean(stream, _fightCharacters[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_serverName = SerializeUtils.ReadString(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		_fightCharacters = new List<ArenaFightCharacterInfo>();
		int _fightCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharactersLength; i++) {
			_fightCharacters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}

	/// <summary>
	/// Returns the live fighter list. There is no setter, so callers fill the list in place, and
	/// each decode swaps in a new list.
	/// </summary>
	public List<ArenaFightCharacterInfo> GetFightCharacters() {
		return _fightCharacters;
	}
}
