/*
 * Encodes one world boss ranking entry as fixed-order fields. It writes an int rank, a long player
 * id and the player name string, then seven ints for the level, the hero, damage, score and buff.
 * Deserialize reads them in that same order. The class holds no list, so its wire size depends
 * only on the length of the name.
 */
using System.IO;

/// <summary>
/// One world boss ranking entry: rank, player, level, the hero used, damage, score and buff percent.
/// </summary>
public class WorldBossRank : IMessageSerialize {
	private int _rank;
	private long _playerId;
	private string _playerName;
	private int _level;
	private int _characterId;
	private int _stageLevel;
	private int _growthLv;
	private int _damage;
	private int _score;
	private int _buffNum;

	public WorldBossRank() {
	}

	public void Serialize(Stream stream) {
		// The rank comes before the player id. The id is the only long; every other number here is
		// an int.
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLv);
		// Damage is an int, so it holds values only up to int.MaxValue.
		SerializeUtils.WriteInt(stream, _damage);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _buffNum);
	}

	public void Deserialize(Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLv = SerializeUtils.ReadInt(stream);
		_damage = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		// BuffNum is the last field, so the next bean in the stream starts right after it.
		_buffNum = SerializeUtils.ReadInt(stream);
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLv {
		get { return _growthLv; }
		set { _growthLv = value; }
	}
	public int Damage {
		get { return _damage; }
		set { _damage = value; }
	}
	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	public int BuffNum {
		get { return _buffNum; }
		set { _buffNum = value; }
	}
}
