/*
 * Encodes one ranking entry for the wire. It writes a long player id, two strings and four ints in
 * a fixed order, then the teams as a short count followed by one bean per team. Each team in turn
 * carries its own count and fighter beans. Deserialize reads the same order and builds a fresh
 * team list, so both methods must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One top-arena ranking entry: player, server, score, grade, fights and wins and the teams.
/// </summary>
public class TopArenaRankingInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private string _serverName;
	private int _score;
	private int _grade;
	private int _fightTime;
	private int _winTime;
	private List<TopArenaRankingFightTeamInfo> _fightTeamInfos = new List<TopArenaRankingFightTeamInfo>();

	public TopArenaRankingInfo() {
	}

	public void Serialize(Stream stream) {
		// The id is the only long; reading it with ReadInt on the other side would misalign every
		// field that follows.
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _grade);
		SerializeUtils.WriteInt(stream, _fightTime);
		SerializeUtils.WriteInt(stream, _winTime);
		// The cast to short limits the list to 32767 teams.
		SerializeUtils.WriteShort(stream, (short)_fightTeamInfos.Count);
		foreach (var element in _fightTeamInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_serverName = SerializeUtils.ReadString(stream);
		_score = SerializeUtils.ReadInt(stream);
		_grade = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		_winTime = SerializeUtils.ReadInt(stream);
		// A new list is made before reading, so a list obtained earlier through GetFightTeamInfos
		// no longer reflects this entry once Deserialize runs.
		_fightTeamInfos = new List<TopArenaRankingFightTeamInfo>();
		int _fightTeamInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightTeamInfosLength; i++) {
			_fightTeamInfos.Add(SerializeUtils.ReadBean<TopArenaRankingFightTeamInfo>(stream));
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
	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}
	public int WinTime {
		get { return _winTime; }
		set { _winTime = value; }
	}
	/// <summary>
	/// Returns the live list. SetFightTeamInfos stores the given list itself, which must not be
	/// null, because Serialize reads its Count.
	/// </summary>
	public List<TopArenaRankingFightTeamInfo> GetFightTeamInfos() {
		return _fightTeamInfos;
	}
	public void SetFightTeamInfos(List<TopArenaRankingFightTeamInfo> fightTeamInfos) {
		_fightTeamInfos = fightTeamInfos;
	}
}
