/*
 * Encodes one arena fighter for the wire. The scalar fields go first in a fixed order, followed by
 * the team list as a short count and then one bean per team. Deserialize mirrors Serialize step by
 * step and builds a fresh list. Writer and reader therefore have to agree on every step.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A fighter of the top arena: player data, score and grade, skeleton stage and the teams.
/// </summary>
public class TopArenaFightersInfo : IMessageSerialize {
	private string _playerName;
	private int _playerLevel;
	private string _serverName;
	private int _score;
	private int _grade;
	private int _skeletonStage;
	private List<TopArenaOpponentCharacterInfo> _opponentCharacterInfos = new List<TopArenaOpponentCharacterInfo>();

	public TopArenaFightersInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _grade);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		// The count is cast to short, so the list must hold at most 32767 teams for the written
		// count to match the beans that follow it.
		SerializeUtils.WriteShort(stream, (short)_opponentCharacterInfos.Count);
		foreach (var element in _opponentCharacterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_serverName = SerializeUtils.ReadString(stream);
		_score = SerializeUtils.ReadInt(stream);
		_grade = SerializeUtils.ReadInt(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		// A new list is created before reading, so teams from an earlier read never mix in. A
		// count of zero or below leaves the list empty.
		_opponentCharacterInfos = new List<TopArenaOpponentCharacterInfo>();
		int _opponentCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _opponentCharacterInfosLength; i++) {
			_opponentCharacterInfos.Add(SerializeUtils.ReadBean<TopArenaOpponentCharacterInfo>(stream));
		}
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}
	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}
	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	public int Grade {
		get { return _grade; }
		set { _grade = value; }
	}
	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}
	/// <summary>
	/// Returns the live list, not a copy, so changing it changes what Serialize writes.
	/// </summary>
	public List<TopArenaOpponentCharacterInfo> GetOpponentCharacterInfos() {
		return _opponentCharacterInfos;
	}
	/// <summary>
	/// Stores the given list itself. It must not be null, because Serialize reads its Count.
	/// </summary>
	public void SetOpponentCharacterInfos(List<TopArenaOpponentCharacterInfo> opponentCharacterInfos) {
		_opponentCharacterInfos = opponentCharacterInfos;
	}
}
