/*
 * Holds the fight attributes of one hero and moves them over the wire: twenty-six ints in a fixed
 * order, then four skill lists, each a short count followed by beans. Deserialize reads exactly
 * the same sequence, so adding or moving an attribute means changing both methods together.
 * Otherwise every later attribute and the skill counts are read from the wrong bytes. The skill
 * lists are handed out and taken in by reference, and Deserialize replaces them with new lists.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The fight attributes of one hero sent by the server (values arrive already obscured where the fighter stores them so); ratios are in ten-thousandths.
/// </summary>
public class CharacterAttributeInfo : IMessageSerialize {
	private int _characterId;
	private int _stage;
	private int _growthLevel;
	private int _soulPressStage;
	private int _skeletonStage;
	/// <summary>
	/// Hp and the values below are copied through untouched; this class does no scaling or range
	/// checks, so whatever the sender put in arrives as is.
	/// </summary>
	private int _hp;
	private int _maxHp;
	private int _mp;
	private int _sta;
	private int _atk;
	private int _def;
	private int _crit;
	private int _staticHp;
	private int _maxStaticHp;
	private int _maxTenacity;
	private int _maxFloatingValue;
	private int _mpRecoverSpeed;
	private int _mpHurtRecover;
	private int _mpHitRecover;
	/// <summary>
	/// Ratio fields such as this one are stored and sent as plain ints, with no conversion in this
	/// class.
	/// </summary>
	private int _mpCostRatio;
	private int _spRecoverSpeedPct;
	private int _spRecoverInterval;
	private int _spDashCostPct;
	private int _spDefenceCostPct;
	private int _spCostRatio;
	private int _restrainInjuredRatio;
	/// <summary>
	/// Active skills use SkillInfo while the other three lists use FightSkillInfo. ReadBean must be
	/// given the matching type for each list, or one skill's bytes are parsed with the wrong
	/// layout.
	/// </summary>
	private List<SkillInfo> _activeSkills = new List<SkillInfo>();
	private List<FightSkillInfo> _passiveSkills = new List<FightSkillInfo>();
	private List<FightSkillInfo> _resonanceSkills = new List<FightSkillInfo>();
	/// <summary>
	/// All four lists start empty so a new instance can be serialized straight away; a null given
	/// to a setter would fail at Count in Serialize.
	/// </summary>
	private List<FightSkillInfo> _skeletonSkill = new List<FightSkillInfo>();

	public CharacterAttributeInfo() {
	}

	/// <summary>
	/// Writes the id and the four stage and level fields first, then the combat values, then the mp
	/// and sp tuning values, each as an int, in the order Deserialize reads them.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stage);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _soulPressStage);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _maxHp);
		SerializeUtils.WriteInt(stream, _mp);
		SerializeUtils.WriteInt(stream, _sta);
		SerializeUtils.WriteInt(stream, _atk);
		SerializeUtils.WriteInt(stream, _def);
		SerializeUtils.WriteInt(stream, _crit);
		SerializeUtils.WriteInt(stream, _staticHp);
		SerializeUtils.WriteInt(stream, _maxStaticHp);
		SerializeUtils.WriteInt(stream, _maxTenacity);
		SerializeUtils.WriteInt(stream, _maxFloatingValue);
		SerializeUtils.WriteInt(stream, _mpRecoverSpeed);
		SerializeUtils.WriteInt(stream, _mpHurtRecover);
		SerializeUtils.WriteInt(stream, _mpHitRecover);
		SerializeUtils.WriteInt(stream, _mpCostRatio);
		SerializeUtils.WriteInt(stream, _spRecoverSpeedPct);
		SerializeUtils.WriteInt(stream, _spRecoverInterval);
		SerializeUtils.WriteInt(stream, _spDashCostPct);
		SerializeUtils.WriteInt(stream, _spDefenceCostPct);
		SerializeUtils.WriteInt(stream, _spCostRatio);
		SerializeUtils.WriteInt(stream, _restrainInjuredRatio);
		// The four lists go out in the order active, passive, resonance, skeleton. The reader
		// tells them apart only by position, since passive, resonance and skeleton all hold
		// FightSkillInfo.
		SerializeUtils.WriteShort(stream, (short)_activeSkills.Count);
		foreach (var element in _activeSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_passiveSkills.Count);
		foreach (var element in _passiveSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_resonanceSkills.Count);
		foreach (var element in _resonanceSkills) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_skeletonSkill.Count);
		foreach (var element in _skeletonSkill) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	/// <summary>
	/// Overwrites all attributes from the stream, so the instance can be reused for a later
	/// message.
	/// </summary>
	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_stage = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_soulPressStage = SerializeUtils.ReadInt(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_maxHp = SerializeUtils.ReadInt(stream);
		_mp = SerializeUtils.ReadInt(stream);
		_sta = SerializeUtils.ReadInt(stream);
		_atk = SerializeUtils.ReadInt(stream);
		_def = SerializeUtils.ReadInt(stream);
		_crit = SerializeUtils.ReadInt(stream);
		_staticHp = SerializeUtils.ReadInt(stream);
		_maxStaticHp = SerializeUtils.ReadInt(stream);
		_maxTenacity = SerializeUtils.ReadInt(stream);
		_maxFloatingValue = SerializeUtils.ReadInt(stream);
		_mpRecoverSpeed = SerializeUtils.ReadInt(stream);
		_mpHurtRecover = SerializeUtils.ReadInt(stream);
		_mpHitRecover = SerializeUtils.ReadInt(stream);
		_mpCostRatio = SerializeUtils.ReadInt(stream);
		_spRecoverSpeedPct = SerializeUtils.ReadInt(stream);
		_spRecoverInterval = SerializeUtils.ReadInt(stream);
		_spDashCostPct = SerializeUtils.ReadInt(stream);
		_spDefenceCostPct = SerializeUtils.ReadInt(stream);
		_spCostRatio = SerializeUtils.ReadInt(stream);
		_restrainInjuredRatio = SerializeUtils.ReadInt(stream);
		// Fresh lists are built, so a list obtained earlier from a getter keeps its old skills and
		// is no longer written by Serialize.
		_activeSkills = new List<SkillInfo>();
		// A count of zero or a negative short leaves the list empty and reads no skill beans
		// before the next count.
		int _activeSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _activeSkillsLength; i++) {
			_activeSkills.Add(SerializeUtils.ReadBean<SkillInfo>(stream));
		}
		_passiveSkills = new List<FightSkillInfo>();
		int _passiveSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _passiveSkillsLength; i++) {
			_passiveSkills.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
		_resonanceSkills = new List<FightSkillInfo>();
		int _resonanceSkillsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _resonanceSkillsLength; i++) {
			_resonanceSkills.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
		_skeletonSkill = new List<FightSkillInfo>();
		int _skeletonSkillLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _skeletonSkillLength; i++) {
			_skeletonSkill.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int Stage {
		get { return _stage; }
		set { _stage = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
	public int SoulPressStage {
		get { return _soulPressStage; }
		set { _soulPressStage = value; }
	}
	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}
	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}
	public int MaxHp {
		get { return _maxHp; }
		set { _maxHp = value; }
	}
	public int Mp {
		get { return _mp; }
		set { _mp = value; }
	}
	public int Sta {
		get { return _sta; }
		set { _sta = value; }
	}
	public int Atk {
		get { return _atk; }
		set { _atk = value; }
	}
	public int Def {
		get { return _def; }
		set { _def = value; }
	}
	public int Crit {
		get { return _crit; }
		set { _crit = value; }
	}
	public int StaticHp {
		get { return _staticHp; }
		set { _staticHp = value; }
	}
	public int MaxStaticHp {
		get { return _maxStaticHp; }
		set { _maxStaticHp = value; }
	}
	public int MaxTenacity {
		get { return _maxTenacity; }
		set { _maxTenacity = value; }
	}
	public int MaxFloatingValue {
		get { return _maxFloatingValue; }
		set { _maxFloatingValue = value; }
	}
	public int MpRecoverSpeed {
		get { return _mpRecoverSpeed; }
		set { _mpRecoverSpeed = value; }
	}
	public int MpHurtRecover {
		get { return _mpHurtRecover; }
		set { _mpHurtRecover = value; }
	}
	public int MpHitRecover {
		get { return _mpHitRecover; }
		set { _mpHitRecover = value; }
	}
	public int MpCostRatio {
		get { return _mpCostRatio; }
		set { _mpCostRatio = value; }
	}
	public int SpRecoverSpeedPct {
		get { return _spRecoverSpeedPct; }
		set { _spRecoverSpeedPct = value; }
	}
	public int SpRecoverInterval {
		get { return _spRecoverInterval; }
		set { _spRecoverInterval = value; }
	}
	public int SpDashCostPct {
		get { return _spDashCostPct; }
		set { _spDashCostPct = value; }
	}
	public int SpDefenceCostPct {
		get { return _spDefenceCostPct; }
		set { _spDefenceCostPct = value; }
	}
	public int SpCostRatio {
		get { return _spCostRatio; }
		set { _spCostRatio = value; }
	}
	public int RestrainInjuredRatio {
		get { return _restrainInjuredRatio; }
		set { _restrainInjuredRatio = value; }
	}
	/// <summary>
	/// Returns the live list; skills added through it are sent on the next Serialize until
	/// Deserialize replaces it.
	/// </summary>
	public List<SkillInfo> GetActiveSkills() {
		return _activeSkills;
	}
	public void SetActiveSkills(List<SkillInfo> activeSkills) {
		_activeSkills = activeSkills;
	}
	public List<FightSkillInfo> GetPassiveSkills() {
		return _passiveSkills;
	}
	public void SetPassiveSkills(List<FightSkillInfo> passiveSkills) {
		_passiveSkills = passiveSkills;
	}
	public List<FightSkillInfo> GetResonanceSkills() {
		return _resonanceSkills;
	}
	public void SetResonanceSkills(List<FightSkillInfo> resonanceSkills) {
		_resonanceSkills = resonanceSkills;
	}
	public List<FightSkillInfo> GetSkeletonSkill() {
		return _skeletonSkill;
	}
	/// <summary>
	/// Stores the caller's list as is, so later changes by the caller also change what is
	/// serialized.
	/// </summary>
	public void SetSkeletonSkill(List<FightSkillInfo> skeletonSkill) {
		_skeletonSkill = skeletonSkill;
	}
}
