/*
 * Describes one member as a long record: id, name and two levels, job as a single byte, then fight
 * power, join and offline times, activity, contribution, arena rank and shown-hero ints, then a
 * nested GangSupportCharacterInfo, then two short-counted lists of CharacterSyncInfo and
 * CharacterSimpleInfo beans. Serialize and Deserialize walk these in one shared order, which is
 * all the reader has to tell the fields apart. GangDetailInfo writes a list of these, so a change
 * here changes the whole guild detail stream.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One guild member: player data, job, activity and contribution, the hero shown for the member, the support hero, and the member's heroes and arena team.
/// </summary>
public class GangMemberInfo : IMessageSerialize {
	private long _playerId;
	private string _name;
	private int _level;
	private int _vip;
	/// <summary>
	/// Job is typed byte, so it holds only 0 to 255, and it is written with WriteByte and read with
	/// ReadByte; using a different helper on one side would misalign every later field.
	/// </summary>
	private byte _job;
	private int _fightPower;
	private long _joinTime;
	private long _offlineTime;
	private int _totalActive;
	private int _todayActive;
	private int _activiyTimes;
	private int _gangExp;
	/// <summary>
	/// The member's GangExp and GangBuildPoint are separate from the guild-level fields of the same
	/// names in GangDetailInfo; the shown code never sums one into the other.
	/// </summary>
	private int _gangBuildPoint;
	private int _arenaRank;
	private int _character;
	private int _stageLevel;
	private int _growthLevel;
	/// <summary>
	/// The support hero and both lists start non-null so Serialize can run on a fresh member;
	/// Deserialize replaces all three with new objects.
	/// </summary>
	private GangSupportCharacterInfo _supportCharacter = new GangSupportCharacterInfo();
	private List<CharacterSyncInfo> _characters = new List<CharacterSyncInfo>();
	private List<CharacterSimpleInfo> _arenaCharacters = new List<CharacterSimpleInfo>();

	public GangMemberInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _vip);
		SerializeUtils.WriteByte(stream, _job);
		SerializeUtils.WriteInt(stream, _fightPower);
		SerializeUtils.WriteLong(stream, _joinTime);
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _totalActive);
		SerializeUtils.WriteInt(stream, _todayActive);
		SerializeUtils.WriteInt(stream, _activiyTimes);
		SerializeUtils.WriteInt(stream, _gangExp);
		SerializeUtils.WriteInt(stream, _gangBuildPoint);
		SerializeUtils.WriteInt(stream, _arenaRank);
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		// The support hero is written as one nested bean before the two counted lists, and read
		// back at the same point.
		SerializeUtils.WriteBean(stream, _supportCharacter);
		// Each list is prefixed by its count cast to short, so it must hold at most 32767 entries;
		// for example three heroes and two arena heroes give count 3, three beans, count 2, two
		// beans.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (var element in _characters) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_arenaCharacters.Count);
		foreach (var element in _arenaCharacters) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_vip = SerializeUtils.ReadInt(stream);
		_job = SerializeUtils.ReadByte(stream);
		_fightPower = SerializeUtils.ReadInt(stream);
		_joinTime = SerializeUtils.ReadLong(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_totalActive = SerializeUtils.ReadInt(stream);
		_todayActive = SerializeUtils.ReadInt(stream);
		_activiyTimes = SerializeUtils.ReadInt(stream);
		_gangExp = SerializeUtils.ReadInt(stream);
		_gangBuildPoint = SerializeUtils.ReadInt(stream);
		_arenaRank = SerializeUtils.ReadInt(stream);
		_character = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		// The read replaces the support hero object, so a reference taken earlier from
		// SupportCharacter keeps the old values.
		_supportCharacter = SerializeUtils.ReadBean<GangSupportCharacterInfo>(stream);
		// New lists are built here rather than clearing the old ones, so lists obtained earlier
		// through GetCharacters or GetArenaCharacters stay with their old entries.
		_characters = new List<CharacterSyncInfo>();
		int _charactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _charactersLength; i++) {
			_characters.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
		_arenaCharacters = new List<CharacterSimpleInfo>();
		int _arenaCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _arenaCharactersLength; i++) {
			_arenaCharacters.Add(SerializeUtils.ReadBean<CharacterSimpleInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int Vip {
		get { return _vip; }
		set { _vip = value; }
	}
	public byte Job {
		get { return _job; }
		set { _job = value; }
	}
	public int FightPower {
		get { return _fightPower; }
		set { _fightPower = value; }
	}
	public long JoinTime {
		get { return _joinTime; }
		set { _joinTime = value; }
	}
	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}
	public int TotalActive {
		get { return _totalActive; }
		set { _totalActive = value; }
	}
	public int TodayActive {
		get { return _todayActive; }
		set { _todayActive = value; }
	}
	public int ActiviyTimes {
		get { return _activiyTimes; }
		set { _activiyTimes = value; }
	}
	public int GangExp {
		get { return _gangExp; }
		set { _gangExp = value; }
	}
	public int GangBuildPoint {
		get { return _gangBuildPoint; }
		set { _gangBuildPoint = value; }
	}
	public int ArenaRank {
		get { return _arenaRank; }
		set { _arenaRank = value; }
	}
	public int Character {
		get { return _character; }
		set { _character = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
	public GangSupportCharacterInfo SupportCharacter {
		get { return _supportCharacter; }
		set { _supportCharacter = value; }
	}
	public List<CharacterSyncInfo> GetCharacters() {
		return _characters;
	}
	/// <summary>
	/// The setters store the given list itself, so later edits through a kept reference change what
	/// Serialize writes, and the list must not be null since Serialize reads its Count.
	/// </summary>
	public void SetCharacters(List<CharacterSyncInfo> characters) {
		_characters = characters;
	}
	public List<CharacterSimpleInfo> GetArenaCharacters() {
		return _arenaCharacters;
	}
	public void SetArenaCharacters(List<CharacterSimpleInfo> arenaCharacters) {
		_arenaCharacters = arenaCharacters;
	}
}
