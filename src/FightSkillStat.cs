/*
 * Per-skill battle statistics as a wire record: five ints, then the self and enemy buff ids as
 * short-counted int lists, read back in the same order. FightCharacterInfo embeds a list of these,
 * so any change to this layout also changes that record's bytes.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// How one skill was used in a battle: casts, the shortest interval between them (seconds) and its
/// biggest hit, with the buffs it put on its caster's side and on the enemies.
/// </summary>
public class FightSkillStat : IMessageSerialize {
	private int _skillId;
	private int _skillCount;
	private int _minInterval;
	private int _maxDamage;
	private int _maxDamageEnemyId;
	private List<int> _selfBuffIds = new List<int>();
	private List<int> _enemyBuffIds = new List<int>();

	public FightSkillStat() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _skillCount);
		SerializeUtils.WriteInt(stream, _minInterval);
		SerializeUtils.WriteInt(stream, _maxDamage);
		SerializeUtils.WriteInt(stream, _maxDamageEnemyId);
		// Both buff id lists use one encoding: a short count, then one int per id, so each list is
		// limited to 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_selfBuffIds.Count);
		for (int i = 0; i < _selfBuffIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _selfBuffIds[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_enemyBuffIds.Count);
		for (int i = 0; i < _enemyBuffIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _enemyBuffIds[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_skillCount = SerializeUtils.ReadInt(stream);
		_minInterval = SerializeUtils.ReadInt(stream);
		_maxDamage = SerializeUtils.ReadInt(stream);
		_maxDamageEnemyId = SerializeUtils.ReadInt(stream);
		// Rebuilt on each read, replacing any list handed out earlier by GetSelfBuffIds or
		// GetEnemyBuffIds.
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
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}

	public int SkillCount {
		get { return _skillCount; }
		set { _skillCount = value; }
	}

	public int MinInterval {
		get { return _minInterval; }
		set { _minInterval = value; }
	}

	public int MaxDamage {
		get { return _maxDamage; }
		set { _maxDamage = value; }
	}

	public int MaxDamageEnemyId {
		get { return _maxDamageEnemyId; }
		set { _maxDamageEnemyId = value; }
	}

	public List<int> GetSelfBuffIds() {
		return _selfBuffIds;
	}

	public List<int> GetEnemyBuffIds() {
		return _enemyBuffIds;
	}
}
