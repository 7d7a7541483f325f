/*
 * Carries the opposing guild's header and its fighter list: three strings and three ints, then a
 * 16-bit count and one GangBattleFighterInfo bean per fighter. Serialize and Deserialize walk the
 * fields in the same fixed order, and that order is the wire layout. A field added to one method
 * must go in the same place in the other.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The opposing guild and its fighters. Id 920268.
/// </summary>
public class ResGangBattleOppoFightersInfoMessage : Message {
	private string _serverName;
	private string _gangName;
	private string _leaderName;
	private int _gangFlag;
	private int _gangLevel;
	private int _score;
	/// <summary>
	/// Starts empty, so serializing a new message writes a zero count and no beans.
	/// </summary>
	private List<GangBattleFighterInfo> _oppoFighterInfos = new List<GangBattleFighterInfo>();

	public ResGangBattleOppoFightersInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteString(stream, _leaderName);
		SerializeUtils.WriteInt(stream, _gangFlag);
		SerializeUtils.WriteInt(stream, _gangLevel);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteShort(stream, (short)_oppoFighterInfos.Count);
		foreach (var element in _oppoFighterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_serverName = SerializeUtils.ReadString(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_leaderName = SerializeUtils.ReadString(stream);
		_gangFlag = SerializeUtils.ReadInt(stream);
		_gangLevel = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		// Replaced on each read, so a list taken from GetOppoFighterInfos before Deserialize keeps
		// its old contents; a count read as zero or below leaves the list empty.
		_oppoFighterInfos = new List<GangBattleFighterInfo>();
		int _oppoFighterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoFighterInfosLength; i++) {
			_oppoFighterInfos.Add(SerializeUtils.ReadBean<GangBattleFighterInfo>(stream));
		}
	}

	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}
	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}
	public string LeaderName {
		get { return _leaderName; }
		set { _leaderName = value; }
	}
	public int GangFlag {
		get { return _gangFlag; }
		set { _gangFlag = value; }
	}
	public int GangLevel {
		get { return _gangLevel; }
		set { _gangLevel = value; }
	}
	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	public List<GangBattleFighterInfo> GetOppoFighterInfos() {
		return _oppoFighterInfos;
	}
	public override int GetId() {
		return 920268;
	}
}
