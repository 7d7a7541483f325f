/*
 * Holds one arena defence record and reads or writes it on a stream in a fixed field order. The
 * record ends with the attacker's heroes, written as a short count followed by one bean per hero.
 * Serialize and Deserialize must stay in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One arena defence record: id, attacker, ranks before and after, win flag (1 = win), time since the fight and the attacker's heroes.
/// </summary>
public class ArenaDefendInfo : IMessageSerialize {
	private long _defendId;
	private string _playerName;
	private int _oldRank;
	private int _newRank;
	private int _isWin;
	private int _fightTime;
	private List<ArenaFightCharacterInfo> _oppoCharacterInfos = new List<ArenaFightCharacterInfo>();

	public ArenaDefendInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _defendId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _oldRank);
		SerializeUtils.WriteInt(stream, _newRank);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _fightTime);
		// The count is cast to short, so only lists of at most 32767 heroes round-trip; a null
		// list set through SetOppoCharacterInfos throws here.
		SerializeUtils.WriteShort(stream, (short)_oppoCharacterInfos.Count);
		foreach (var element in _oppoCharacterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_defendId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_oldRank = SerializeUtils.ReadInt(stream);
		_newRank = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a list taken earlier from GetOppoCharacterInfos no
		// longer reflects this record after a read.
		_oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
		int _oppoCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacterInfosLength; i++) {
			_oppoCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public long DefendId {
		get { return _defendId; }
		set { _defendId = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int OldRank {
		get { return _oldRank; }
		set { _oldRank = value; }
	}
	public int NewRank {
		get { return _newRank; }
		set { _newRank = value; }
	}
	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}
	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}
	public List<ArenaFightCharacterInfo> GetOppoCharacterInfos() {
		return _oppoCharacterInfos;
	}
	/// <summary>
	/// Stores the caller's list reference without copying; later changes to that list show up in
	/// the next Serialize.
	/// </summary>
	public void SetOppoCharacterInfos(List<ArenaFightCharacterInfo> oppoCharacterInfos) {
		_oppoCharacterInfos = oppoCharacterInfos;
	}
}
