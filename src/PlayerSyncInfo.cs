/*
 * Carries a synced player's summary as seven scalars, two of them longs, followed by a
 * short-counted list of CharacterSyncInfo beans. Serialize and Deserialize share one field order,
 * and Deserialize rebuilds the hero list from scratch on every read.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Another player as synchronised to the client: id, name, levels, fighting power, offline time, soul press stage and heroes.
/// </summary>
public class PlayerSyncInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _vipLevel;
	private int _fighting;
	/// <summary>
	/// OfflineTime is a long passed through unchanged; this class never compares it with a clock.
	/// </summary>
	private long _offlineTime;
	private int _soulPressStage;
	private List<CharacterSyncInfo> _characterSyncInfo = new List<CharacterSyncInfo>();

	public PlayerSyncInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _soulPressStage);
		// A 16-bit count comes before the heroes, so at most 32767 fit. An empty list writes just
		// the count 0.
		SerializeUtils.WriteShort(stream, (short)_characterSyncInfo.Count);
		foreach (var element in _characterSyncInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_soulPressStage = SerializeUtils.ReadInt(stream);
		// A new list per read, so a list taken earlier from GetCharacterSyncInfo keeps its old
		// entries.
		_characterSyncInfo = new List<CharacterSyncInfo>();
		int _characterSyncInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterSyncInfoLength; i++) {
			_characterSyncInfo.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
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
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}
	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}
	public int SoulPressStage {
		get { return _soulPressStage; }
		set { _soulPressStage = value; }
	}
	public List<CharacterSyncInfo> GetCharacterSyncInfo() {
		return _characterSyncInfo;
	}
	/// <summary>
	/// Keeps the given list by reference, so later edits reach Serialize. A null list makes the
	/// next Serialize throw on Count.
	/// </summary>
	public void SetCharacterSyncInfo(List<CharacterSyncInfo> characterSyncInfo) {
		_characterSyncInfo = characterSyncInfo;
	}
}
