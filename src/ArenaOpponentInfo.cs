/*
 * Holds one arena opponent and round-trips it on a stream: the fixed fields first, then two
 * length-prefixed lists, the heroes and then the resonance skills. Each list is written as a short
 * count followed by one bean per entry, and Deserialize reads back in exactly this order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// An arena opponent: player data, rank, guild, skeleton stage, heroes and soul resonance skills.
/// </summary>
public class ArenaOpponentInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _rank;
	private string _gangName;
	private int _skeletonStage;
	private List<ArenaFightCharacterInfo> _oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
	private List<SoulResonance> _resonanceSkills = new List<SoulResonance>();

	public ArenaOpponentInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		// Counts are cast to short, so each list must stay at or below 32767 entries to read back;
		// a null list from a setter throws on Count.
		SerializeUtils.WriteShort(stream, (short)_oppoCharacterInfos.Count);
		foreach (var element in _oppoCharacterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
		// The resonance list comes after all hero beans, so the reader can only find it once every
		// hero has been read.
		SerializeUtils.WriteShort(stream, (short)_resonanceSkills.Count);
		foreach (var element in _resonanceSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_rank = SerializeUtils.ReadInt(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		// Both lists are replaced with new ones on read, so references handed out earlier by the
		// getters keep the old contents.
		_oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
		int _oppoCharacterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacterInfosLength; i++) {
			_oppoCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
		_resonanceSkills = new List<SoulResonance>();
		int _resonanceSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _resonanceSkillsLength; i++) {
			_resonanceSkills.Add(SerializeUtils.ReadBean<SoulResonance>(stream));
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
	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}
	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}
	public List<ArenaFightCharacterInfo> GetOppoCharacterInfos() {
		return _oppoCharacterInfos;
	}
	/// <summary>
	/// Setters keep the caller's list object itself, so later edits by the caller change what this
	/// opponent serializes.
	/// </summary>
	public void SetOppoCharacterInfos(List<ArenaFightCharacterInfo> oppoCharacterInfos) {
		_oppoCharacterInfos = oppoCharacterInfos;
	}
	public List<SoulResonance> GetResonanceSkills() {
		return _resonanceSkills;
	}
	public void SetResonanceSkills(List<SoulResonance> resonanceSkills) {
		_resonanceSkills = resonanceSkills;
	}
}
