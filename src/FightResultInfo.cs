/*
 * The wire form of one battle's report: six ints, then the player side and the enemy side, each as
 * a short count followed by FightCharacterInfo beans. Deserialize mirrors the write order exactly,
 * so the nested character layout is part of this record too.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The result of a battle the client reports: Success carries the battle key, times are in seconds.
/// </summary>
public class FightResultInfo : IMessageSerialize {
	private int _success;
	private int _battleTime;
	private int _pauseTime;
	private int _hurt;
	private int _disrupt;
	private int _combo;
	/// <summary>
	/// The player side comes first and the enemy side second, both when writing and when reading.
	/// </summary>
	private List<FightCharacterInfo> _playerInfo = new List<FightCharacterInfo>();
	private List<FightCharacterInfo> _enemyInfo = new List<FightCharacterInfo>();

	public FightResultInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _success);
		SerializeUtils.WriteInt(stream, _battleTime);
		SerializeUtils.WriteInt(stream, _pauseTime);
		SerializeUtils.WriteInt(stream, _hurt);
		SerializeUtils.WriteInt(stream, _disrupt);
		SerializeUtils.WriteInt(stream, _combo);
		// The short count limits each side to 32767 characters if the round trip is to give back
		// the same count.
		SerializeUtils.WriteShort(stream, (short)_playerInfo.Count);
		for (int i = 0; i < _playerInfo.Count; i++) {
			SerializeUtils.WriteBean(stream, _playerInfo[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_enemyInfo.Count);
		for (int i = 0; i < _enemyInfo.Count; i++) {
			SerializeUtils.WriteBean(stream, _enemyInfo[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_success = SerializeUtils.ReadInt(stream);
		_battleTime = SerializeUtils.ReadInt(stream);
		_pauseTime = SerializeUtils.ReadInt(stream);
		_hurt = SerializeUtils.ReadInt(stream);
		_disrupt = SerializeUtils.ReadInt(stream);
		_combo = SerializeUtils.ReadInt(stream);
		// Deserialize builds new lists, so a list obtained from GetPlayerInfo or GetEnemyInfo
		// earlier keeps its old contents.
		_playerInfo = new List<FightCharacterInfo>();
		int _playerInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerInfoLength; i++) {
			_playerInfo.Add(SerializeUtils.ReadBean<FightCharacterInfo>(stream));
		}
		_enemyInfo = new List<FightCharacterInfo>();
		int _enemyInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _enemyInfoLength; i++) {
			_enemyInfo.Add(SerializeUtils.ReadBean<FightCharacterInfo>(stream));
		}
	}

	public int Success {
		get { return _success; }
		set { _success = value; }
	}

	public int BattleTime {
		get { return _battleTime; }
		set { _battleTime = value; }
	}

	public int PauseTime {
		get { return _pauseTime; }
		set { _pauseTime = value; }
	}

	public int Hurt {
		get { return _hurt; }
		set { _hurt = value; }
	}

	public int Disrupt {
		get { return _disrupt; }
		set { _disrupt = value; }
	}

	public int Combo {
		get { return _combo; }
		set { _combo = value; }
	}

	public List<FightCharacterInfo> GetPlayerInfo() {
		return _playerInfo;
	}

	/// <summary>
	/// Replaces the list reference; it must not be null, because Serialize reads its Count.
	/// </summary>
	public void SetPlayerInfo(List<FightCharacterInfo> playerInfo) {
		_playerInfo = playerInfo;
	}

	public List<FightCharacterInfo> GetEnemyInfo() {
		return _enemyInfo;
	}

	public void SetEnemyInfo(List<FightCharacterInfo> enemyInfo) {
		_enemyInfo = enemyInfo;
	}
}
