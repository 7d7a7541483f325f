/*
 * Encodes one team. It writes the type and fight result, then two lists, each as a short count
 * followed by its beans: heroes first, resonance skills second. Deserialize reads the same
 * sequence into new lists, so the order of the two lists is part of the format.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One team of a top-arena fighter: the team type, the result of its fight, its heroes and its soul resonance skills.
/// </summary>
public class TopArenaOpponentCharacterInfo : IMessageSerialize {
	private int _type;
	private int _fightResult;
	private List<ArenaFightCharacterInfo> _oppoCharacters = new List<ArenaFightCharacterInfo>();
	private List<SoulResonance> _resonanceSkills = new List<SoulResonance>();

	public TopArenaOpponentCharacterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _fightResult);
		// Each count is cast to short, so each list must stay within 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_oppoCharacters.Count);
		foreach (var element in _oppoCharacters) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_resonanceSkills.Count);
		foreach (var element in _resonanceSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_fightResult = SerializeUtils.ReadInt(stream);
		_oppoCharacters = new List<ArenaFightCharacterInfo>();
		int _oppoCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharactersLength; i++) {
			_oppoCharacters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
		// This second count is read only after every hero bean has been consumed. A hero bean that
		// reads a different number of fields than it writes would shift this count.
		_resonanceSkills = new List<SoulResonance>();
		int _resonanceSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _resonanceSkillsLength; i++) {
			_resonanceSkills.Add(SerializeUtils.ReadBean<SoulResonance>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public int FightResult {
		get { return _fightResult; }
		set { _fightResult = value; }
	}
	/// <summary>
	/// Both getters return the live lists. Both setters store the given list itself, which must not
	/// be null, because Serialize reads its Count.
	/// </summary>
	public List<ArenaFightCharacterInfo> GetOppoCharacters() {
		return _oppoCharacters;
	}
	public void SetOppoCharacters(List<ArenaFightCharacterInfo> oppoCharacters) {
		_oppoCharacters = oppoCharacters;
	}
	public List<SoulResonance> GetResonanceSkills() {
		return _resonanceSkills;
	}
	public void SetResonanceSkills(List<SoulResonance> resonanceSkills) {
		_resonanceSkills = resonanceSkills;
	}
}
