/*
 * Serializes one owned hero as four ints (id, stage, growth, static blood id) followed by four
 * counted lists: equipment, skills, soul abilities and special-training buffs. Each list is a
 * short count, then that many beans. Serialize and Deserialize walk the fields in the same order,
 * so the two must always change together. Each list section is read only after the previous one
 * has been fully consumed.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One owned hero: its id, rank, growth and static blood, followed by its equipment, skills, soul abilities and special-training buffs.
/// </summary>
public class CharacterInfos : IMessageSerialize {
	private int _charId;
	private int _stageLevel;
	private int _growthLevel;
	private int _staticBloodId;
	private List<EquipInfo> _equipInfo = new List<EquipInfo>();
	private List<SkillInfo> _skillInfo = new List<SkillInfo>();
	private List<SoulAbilityInfo> _soulAbilityInfos = new List<SoulAbilityInfo>();
	private List<SpecialTrainingBuffInfo> _specialTrainingBuffInfos = new List<SpecialTrainingBuffInfo>();

	public CharacterInfos() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _charId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _staticBloodId);
		// Each count is cast to short, so a list must hold at most 32767 entries to be read back
		// intact. A null list would throw here on Count.
		SerializeUtils.WriteShort(stream, (short)_equipInfo.Count);
		foreach (var element in _equipInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_skillInfo.Count);
		foreach (var element in _skillInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_soulAbilityInfos.Count);
		foreach (var element in _soulAbilityInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_specialTrainingBuffInfos.Count);
		foreach (var element in _specialTrainingBuffInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_charId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_staticBloodId = SerializeUtils.ReadInt(stream);
		// Deserialize builds new lists rather than clearing the old ones. Lists handed out before
		// by the getters keep their old contents and are detached from this object.
		_equipInfo = new List<EquipInfo>();
		// The short count is widened to int only for the loop bound. A zero count yields an empty
		// list, not null.
		int _equipInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _equipInfoLength; i++) {
			_equipInfo.Add(SerializeUtils.ReadBean<EquipInfo>(stream));
		}
		_skillInfo = new List<SkillInfo>();
		int _skillInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _skillInfoLength; i++) {
			_skillInfo.Add(SerializeUtils.ReadBean<SkillInfo>(stream));
		}
		_soulAbilityInfos = new List<SoulAbilityInfo>();
		int _soulAbilityInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulAbilityInfosLength; i++) {
			_soulAbilityInfos.Add(SerializeUtils.ReadBean<SoulAbilityInfo>(stream));
		}
		_specialTrainingBuffInfos = new List<SpecialTrainingBuffInfo>();
		int _specialTrainingBuffInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _specialTrainingBuffInfosLength; i++) {
			_specialTrainingBuffInfos.Add(SerializeUtils.ReadBean<SpecialTrainingBuffInfo>(stream));
		}
	}

	public int CharId {
		get { return _charId; }
		set { _charId = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
	public int StaticBloodId {
		get { return _staticBloodId; }
		set { _staticBloodId = value; }
	}
	/// <summary>
	/// The getters return the live lists, so adding to them changes what the next Serialize writes.
	/// </summary>
	public List<EquipInfo> GetEquipInfo() {
		return _equipInfo;
	}
	/// <summary>
	/// The setters keep the caller's list itself, not a copy, so later changes by the caller show
	/// up here too.
	/// </summary>
	public void SetEquipInfo(List<EquipInfo> equipInfo) {
		_equipInfo = equipInfo;
	}
	public List<SkillInfo> GetSkillInfo() {
		return _skillInfo;
	}
	public void SetSkillInfo(List<SkillInfo> skillInfo) {
		_skillInfo = skillInfo;
	}
	public List<SoulAbilityInfo> GetSoulAbilityInfos() {
		return _soulAbilityInfos;
	}
	public void SetSoulAbilityInfos(List<SoulAbilityInfo> soulAbilityInfos) {
		_soulAbilityInfos = soulAbilityInfos;
	}
	public List<SpecialTrainingBuffInfo> GetSpecialTrainingBuffInfos() {
		return _specialTrainingBuffInfos;
	}
	public void SetSpecialTrainingBuffInfos(List<SpecialTrainingBuffInfo> specialTrainingBuffInfos) {
		_specialTrainingBuffInfos = specialTrainingBuffInfos;
	}
}
