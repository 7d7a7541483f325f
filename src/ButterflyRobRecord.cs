/*
 * Carries one entry of the butterfly robbing history and writes or reads it as six fixed fields
 * followed by a short-counted list of the other player's heroes. Deserialize mirrors Serialize
 * field for field, so both must keep the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One butterfly robbing record: id, type (0 = robbed by others, 1 = robbed by the player), other player, butterflies taken, win flag, time since and the other player's heroes.
/// </summary>
public class ButterflyRobRecord : IMessageSerialize {
	private long _robId;
	private int _type;
	private string _playerName;
	private int _robCount;
	private int _isWin;
	private int _fightTime;
	/// <summary>
	/// Starts empty rather than null so a record built in code can be serialized without setting
	/// heroes.
	/// </summary>
	private List<ArenaFightCharacterInfo> _oppoCharacterInfos = new List<ArenaFightCharacterInfo>();

	public ButterflyRobRecord() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _robId);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _robCount);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _fightTime);
		// The count is written before the heroes so the reader knows how many beans follow; an
		// empty list writes only the zero count.
		SerializeUtils.WriteShort(stream, (short)_oppoCharacterInfos.Count);
		foreach (var element in _oppoCharacterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_robId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadInt(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_robCount = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		// Reading builds a fresh list, so a reference taken before Deserialize keeps the old
		// heroes.
		_oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
		int _oppoCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacterInfosLength; i++) {
			_oppoCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public long RobId {
		get { return _robId; }
		set { _robId = value; }
	}
	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int RobCount {
		get { return _robCount; }
		set { _robCount = value; }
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
	/// Stores the given list itself, so later changes by the caller show up in the next Serialize.
	/// </summary>
	public void SetOppoCharacterInfos(List<ArenaFightCharacterInfo> oppoCharacterInfos) {
		_oppoCharacterInfos = oppoCharacterInfos;
	}
}
