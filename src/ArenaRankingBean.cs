/*
 * Holds one arena ranking entry and writes it to a stream field by field, ending with the fight
 * team as a short count plus one bean per hero; Deserialize reads the same sequence back.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One arena ranking entry: rank (and the new rank after a change), player, guild and the fight team.
/// </summary>
public class ArenaRankingBean : IMessageSerialize {
	private int _rank;
	private int _newRank;
	private long _playerId;
	private string _playerName;
	private int _vipLevel;
	private string _gangName;
	private List<ArenaFightCharacterInfo> _fightCharacterInfos = new List<ArenaFightCharacterInfo>();

	public ArenaRankingBean() {
	}

	public void Serialize(Stream stream) {
		// Rank and NewRank go first as two ints; any reordering must be matched in Deserialize, or
		// every later field is read from the wrong bytes.
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteInt(stream, _newRank);
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteString(stream, _gangName);
		// More than 32767 heroes would not fit the short count, and a null list set through the
		// setter throws here.
		SerializeUtils.WriteShort(stream, (short)_fightCharacterInfos.Count);
		foreach (var element in _fightCharacterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_newRank = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_gangName = SerializeUtils.ReadString(stream);
		// Reading builds a fresh list, so a list obtained earlier via GetFightCharacterInfos is
		// detached from this entry.
		_fightCharacterInfos = new List<ArenaFightCharacterInfo>();
		int _fightCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharacterInfosLength; i++) {
			_fightCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public int NewRank {
		get { return _newRank; }
		set { _newRank = value; }
	}
	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}
	public List<ArenaFightCharacterInfo> GetFightCharacterInfos() {
		return _fightCharacterInfos;
	}
	/// <summary>
	/// Stores the reference as given, so the bean and the caller then share one list.
	/// </summary>
	public void SetFightCharacterInfos(List<ArenaFightCharacterInfo> fightCharacterInfos) {
		_fightCharacterInfos = fightCharacterInfos;
	}
}
