/*
 * Holds one opponent hero and serializes its four ints in order, then the assist skills as a short
 * count and one bean each; the reader mirrors that order exactly.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One hero of an opponent's fight team: id, rank, growth, fighting power and its assist skills.
/// </summary>
public class ArenaFightCharacterInfo : IMessageSerialize {
	private int _characterId;
	private int _characterStageLevel;
	private int _growthLevel;
	private int _fighting;
	private List<FightSkillInfo> _assistSkills = new List<FightSkillInfo>();

	public ArenaFightCharacterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		// A list longer than 32767 does not fit the short count and would not read back correctly.
		SerializeUtils.WriteShort(stream, (short)_assistSkills.Count);
		foreach (var element in _assistSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		// Deserialize always builds a new list, so earlier references from GetAssistSkills still
		// point at the previous one.
		_assistSkills = new List<FightSkillInfo>();
		int _assistSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _assistSkillsLength; i++) {
			_assistSkills.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}
	/// <summary>
	/// Returns the live list, so a caller adding skills changes what Serialize writes.
	/// </summary>
	public List<FightSkillInfo> GetAssistSkills() {
		return _assistSkills;
	}
	/// <summary>
	/// Keeps the given list by reference; passing null makes the next Serialize throw on Count.
	/// </summary>
	public void SetAssistSkills(List<FightSkillInfo> assistSkills) {
		_assistSkills = assistSkills;
	}
}
