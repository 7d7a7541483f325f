/*
 * Sends one damage entry as a long player id followed by six ints: hero id, stage and growth
 * levels, damage, challenge count and the hero's remaining health. It is nested in the damage list
 * of GangInstanceInfo, so the order here fixes part of that parent's layout, and Serialize and
 * Deserialize must stay in step.
 */
using System.IO;

/// <summary>
/// One member's damage on a guild instance: player, hero, damage dealt, challenges and the hero's health left.
/// </summary>
public class GangInstanceDamageInfo : IMessageSerialize {
	private long _playerId;
	private int _characterId;
	private int _characterStageLevel;
	private int _characterGrowthLevel;
	private int _hp;
	private int _challengeNum;
	private int _characterHp;

	public GangInstanceDamageInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _characterGrowthLevel);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _challengeNum);
		SerializeUtils.WriteInt(stream, _characterHp);
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_characterGrowthLevel = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_challengeNum = SerializeUtils.ReadInt(stream);
		_characterHp = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
	}
	public int CharacterGrowthLevel {
		get { return _characterGrowthLevel; }
		set { _characterGrowthLevel = value; }
	}
	/// <summary>
	/// Hp and CharacterHp are both plain ints in the same record, so swapping their order in only
	/// one method would still read without error but mix up damage dealt and health left.
	/// </summary>
	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}
	public int ChallengeNum {
		get { return _challengeNum; }
		set { _challengeNum = value; }
	}
	public int CharacterHp {
		get { return _characterHp; }
		set { _characterHp = value; }
	}
}
