/*
 * Per-character battle statistics as a wire record. Serialize writes fifteen ints in declaration
 * order, then the self buff ids and enemy buff ids as short-counted int lists, then the skill
 * stats as short-counted FightSkillStat beans. Deserialize reads the same sequence back. Unlike
 * the other records here, it has getters but no setters for its lists, so callers fill those lists
 * in place.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// What one character did in a battle, reported to the server with the fight result.
/// </summary>
public class FightCharacterInfo : IMessageSerialize {
	private int _characterId;
	private int _hp;
	private int _maxHp;
	private int _maxMp;
	private int _atk;
	private int _defence;
	private int _totalDamage;
	private int _staticHp;
	private int _maxStaticHp;
	private int _maxDamage;
	private int _maxDamageEnemyId;
	private int _totalRecovery;
	private int _totalInjury;
	private int _totalMpCost;
	private int _totalMpRecovery;
	/// <summary>
	/// The lists start empty, so an instance reported without buffs or skills writes zero counts.
	/// </summary>
	private List<int> _selfBuffIds = new List<int>();
	private List<int> _enemyBuffIds = new List<int>();
	private List<FightSkillStat> _skillStat = new List<FightSkillStat>();

	public FightCharacterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _maxHp);
		SerializeUtils.WriteInt(stream, _maxMp);
		SerializeUtils.WriteInt(stream, _atk);
		SerializeUtils.WriteInt(stream, _defence);
		SerializeUtils.WriteInt(stream, _totalDamage);
		SerializeUtils.WriteInt(stream, _staticHp);
		SerializeUtils.WriteInt(stream, _maxStaticHp);
		SerializeUtils.WriteInt(stream, _maxDamage);
		SerializeUtils.WriteInt(stream, _maxDamageEnemyId);
		SerializeUtils.WriteInt(stream, _totalRecovery);
		SerializeUtils.WriteInt(stream, _totalInjury);
		SerializeUtils.WriteInt(stream, _totalMpCost);
		SerializeUtils.WriteInt(stream, _totalMpRecovery);
		// Each count is cast to short, so a list must stay within 32767 entries to read back the
		// same count; the ids themselves go out as full ints.
		SerializeUtils.WriteShort(stream, (short)_selfBuffIds.Count);
		for (int i = 0; i < _selfBuffIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _selfBuffIds[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_enemyBuffIds.Count);
		for (int i = 0; i < _enemyBuffIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _enemyBuffIds[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_skillStat.Count);
		// Skill stats are nested beans, so FightSkillStat's field layout is part of this record's
		// bytes.
		for (int i = 0; i < _skillStat.Count; i++) {
			SerializeUtils.WriteBean(stream, _skillStat[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_maxHp = SerializeUtils.ReadInt(stream);
		_maxMp = SerializeUtils.ReadInt(stream);
		_atk = SerializeUtils.ReadInt(stream);
		_defence = SerializeUtils.ReadInt(stream);
		_totalDamage = SerializeUtils.ReadInt(stream);
		_staticHp = SerializeUtils.ReadInt(stream);
		_maxStaticHp = SerializeUtils.ReadInt(stream);
		_maxDamage = SerializeUtils.ReadInt(stream);
		_maxDamageEnemyId = SerializeUtils.ReadInt(stream);
		_totalRecovery = SerializeUtils.ReadInt(stream);
		_totalInjury = SerializeUtils.ReadInt(stream);
		_totalMpCost = SerializeUtils.ReadInt(stream);
		_totalMpRecovery = SerializeUtils.ReadInt(stream);
		// Each list is rebuilt, so lists obtained earlier through the getters are no longer the
		// ones this object serializes.
		_selfBuffIds = new List<int>();
		int _selfBuffIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _selfBuffIdsLength; i++) {
			_selfBuffIds.Add(SerializeUtils.ReadInt(stream));
		}
		_enemyBuffIds = new List<int>();
		int _enemyBuffIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _enemyBuffIdsLength; i++) {
			_enemyBuffIds.Add(SerializeUtils.ReadInt(stream));
		}
		_skillStat = new List<FightSkillStat>();
		int _skillStatLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _skillStatLength; i++) {
			_skillStat.Add(SerializeUtils.ReadBean<FightSkillStat>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}

	public int MaxHp {
		get { return _maxHp; }
		set { _maxHp = value; }
	}

	public int MaxMp {
		get { return _maxMp; }
		set { _maxMp = value; }
	}

	public int Atk {
		get { return _atk; }
		set { _atk = value; }
	}

	public int Defence {
		get { return _defence; }
		set { _defence = value; }
	}

	public int TotalDamage {
		get { return _totalDamage; }
		set { _totalDamage = value; }
	}

	public int StaticHp {
		get { return _staticHp; }
		set { _staticHp = value; }
	}

	public int MaxStaticHp {
		get { return _maxStaticHp; }
		set { _maxStaticHp = value; }
	}

	public int MaxDamage {
		get { return _maxDamage; }
		set { _maxDamage = value; }
	}

	public int MaxDamageEnemyId {
		get { return _maxDamageEnemyId; }
		set { _maxDamageEnemyId = value; }
	}

	public int TotalRecovery {
		get { return _totalRecovery; }
		set { _totalRecovery = value; }
	}

	public int TotalInjury {
		get { return _totalInjury; }
		set { _totalInjury = value; }
	}

	public int TotalMpCost {
		get { return _totalMpCost; }
		set { _totalMpCost = value; }
	}

	public int TotalMpRecovery {
		get { return _totalMpRecovery; }
		set { _totalMpRecovery = value; }
	}

	/// <summary>
	/// Returns the live list; with no setter, adding to it is the only way to report buffs.
	/// </summary>
	public List<int> GetSelfBuffIds() {
		return _selfBuffIds;
	}

	public List<int> GetEnemyBuffIds() {
		return _enemyBuffIds;
	}

	public List<FightSkillStat> GetSkillStat() {
		return _skillStat;
	}
}
