/*
 * Carries one escorting player's record over the wire. Serialize writes the scalar fields in
 * declaration order, then each list as a short count followed by its beans, and Deserialize reads
 * in exactly that order, so the two must always change together. The properties and list getters
 * expose the live fields, which EscortPanel reads through player.Info.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A player escorting cargo: id, name, level, star, time left, the item that can be robbed, times robbed, skeleton stage, heroes and soul resonance skills.
/// </summary>
public class EscortPlayerDetailInfo : IMessageSerialize {
	private long _playerID;
	private string _playerName;
	private int _level;
	private int _star;
	private int _overTime;
	private int _itemId;
	private int _itemCount;
	private int _robNumber;
	private int _skeletonStage;
	/// <summary>
	/// The lists start empty, so a new instance serializes with zero counts.
	/// </summary>
	private List<ArenaFightCharacterInfo> _characterInfos = new List<ArenaFightCharacterInfo>();
	private List<SoulResonance> _resonanceSkills = new List<SoulResonance>();

	public EscortPlayerDetailInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerID);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _star);
		SerializeUtils.WriteInt(stream, _overTime);
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
		SerializeUtils.WriteInt(stream, _robNumber);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		// The count is cast to short, so each list must stay within 32767 entries for the reader
		// to get the same count back.
		SerializeUtils.WriteShort(stream, (short)_characterInfos.Count);
		foreach (var element in _characterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_resonanceSkills.Count);
		foreach (var element in _resonanceSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_playerID = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_star = SerializeUtils.ReadInt(stream);
		_overTime = SerializeUtils.ReadInt(stream);
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
		_robNumber = SerializeUtils.ReadInt(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		// Fresh lists replace the old ones, so a list fetched through a getter before Deserialize
		// keeps the previous contents.
		_characterInfos = new List<ArenaFightCharacterInfo>();
		int _characterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterInfosLength; i++) {
			_characterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
		_resonanceSkills = new List<SoulResonance>();
		int _resonanceSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _resonanceSkillsLength; i++) {
			_resonanceSkills.Add(SerializeUtils.ReadBean<SoulResonance>(stream));
		}
	}

	public long PlayerID {
		get { return _playerID; }
		set { _playerID = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int Star {
		get { return _star; }
		set { _star = value; }
	}
	public int OverTime {
		get { return _overTime; }
		set { _overTime = value; }
	}
	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}
	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}
	public int RobNumber {
		get { return _robNumber; }
		set { _robNumber = value; }
	}
	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}
	/// <summary>
	/// Returns the live list, so edits made through it are what the next Serialize writes.
	/// </summary>
	public List<ArenaFightCharacterInfo> GetCharacterInfos() {
		return _characterInfos;
	}
	/// <summary>
	/// Stores the reference as given; it must not be null, because Serialize reads its Count.
	/// </summary>
	public void SetCharacterInfos(List<ArenaFightCharacterInfo> characterInfos) {
		_characterInfos = characterInfos;
	}
	public List<SoulResonance> GetResonanceSkills() {
		return _resonanceSkills;
	}
	public void SetResonanceSkills(List<SoulResonance> resonanceSkills) {
		_resonanceSkills = resonanceSkills;
	}
}
