/*
 * Holds the main player's identity and balances and copies them to and from a stream as one fixed
 * record: two longs, an int, the name string, then seventeen ints. Serialize and Deserialize walk
 * the fields in the same order. That order is the only thing that ties a value on the wire to its
 * field. The properties are plain get/set with no checks, so the object only carries data between
 * a read and its users.
 */
using System.IO;

/// <summary>
/// The main player's base data sent by the server: ids, name, level and every currency and point the player owns.
/// </summary>
public class PlayerBaseInfo : IMessageSerialize {
	/// <summary>
	/// Both ids are 64-bit and go through WriteLong/ReadLong. Turning either into an int would
	/// shift every field after it on the wire.
	/// </summary>
	private long _playerId;
	private long _accountId;
	private int _serverId;
	private string _playerName;
	private int _playerLevel;
	private int _exp;
	private int _vipLevel;
	/// <summary>
	/// The balances are 32-bit ints. Nothing in this class adds to them, caps them or rejects
	/// negatives, so any bound must come from whoever sets them.
	/// </summary>
	private int _gold;
	private int _soul;
	private int _charge;
	private int _health;
	private int _skillPoint;
	private int _star;
	private int _butterflyCount;
	private int _ichigoCurrency;
	private int _millionScore;
	private int _arenaPoint;
	private int _gangContribution;
	private int _trialPoint;
	private int _rankPoint;
	private int _worldBossScore;

	public PlayerBaseInfo() {
	}

	/// <summary>
	/// This order is the record layout. A field that is added or moved must change at the same spot
	/// in Deserialize and wherever the stream is produced. Otherwise every later value lands in the
	/// wrong field; for example, one extra int after Gold would put Soul's value into Charge.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteLong(stream, _accountId);
		SerializeUtils.WriteInt(stream, _serverId);
		// The name is the only string and sits between ServerId and PlayerLevel, so the ints after
		// it are found only once the string has been read in full.
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _exp);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _gold);
		SerializeUtils.WriteInt(stream, _soul);
		SerializeUtils.WriteInt(stream, _charge);
		SerializeUtils.WriteInt(stream, _health);
		SerializeUtils.WriteInt(stream, _skillPoint);
		SerializeUtils.WriteInt(stream, _star);
		SerializeUtils.WriteInt(stream, _butterflyCount);
		SerializeUtils.WriteInt(stream, _ichigoCurrency);
		SerializeUtils.WriteInt(stream, _millionScore);
		SerializeUtils.WriteInt(stream, _arenaPoint);
		SerializeUtils.WriteInt(stream, _gangContribution);
		SerializeUtils.WriteInt(stream, _trialPoint);
		SerializeUtils.WriteInt(stream, _rankPoint);
		SerializeUtils.WriteInt(stream, _worldBossScore);
	}

	/// <summary>
	/// Assigns every field in the write order, so no field keeps an earlier value after a full
	/// read.
	/// </summary>
	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_accountId = SerializeUtils.ReadLong(stream);
		_serverId = SerializeUtils.ReadInt(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_exp = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_gold = SerializeUtils.ReadInt(stream);
		_soul = SerializeUtils.ReadInt(stream);
		_charge = SerializeUtils.ReadInt(stream);
		_health = SerializeUtils.ReadInt(stream);
		_skillPoint = SerializeUtils.ReadInt(stream);
		_star = SerializeUtils.ReadInt(stream);
		_butterflyCount = SerializeUtils.ReadInt(stream);
		_ichigoCurrency = SerializeUtils.ReadInt(stream);
		_millionScore = SerializeUtils.ReadInt(stream);
		_arenaPoint = SerializeUtils.ReadInt(stream);
		_gangContribution = SerializeUtils.ReadInt(stream);
		_trialPoint = SerializeUtils.ReadInt(stream);
		_rankPoint = SerializeUtils.ReadInt(stream);
		_worldBossScore = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public long AccountId {
		get { return _accountId; }
		set { _accountId = value; }
	}
	public int ServerId {
		get { return _serverId; }
		set { _serverId = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}
	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	/// <summary>
	/// The setter stores the value as given; there is no check against negatives or limits.
	/// </summary>
	public int Gold {
		get { return _gold; }
		set { _gold = value; }
	}
	public int Soul {
		get { return _soul; }
		set { _soul = value; }
	}
	public int Charge {
		get { return _charge; }
		set { _charge = value; }
	}
	public int Health {
		get { return _health; }
		set { _health = value; }
	}
	public int SkillPoint {
		get { return _skillPoint; }
		set { _skillPoint = value; }
	}
	public int Star {
		get { return _star; }
		set { _star = value; }
	}
	public int ButterflyCount {
		get { return _butterflyCount; }
		set { _butterflyCount = value; }
	}
	public int IchigoCurrency {
		get { return _ichigoCurrency; }
		set { _ichigoCurrency = value; }
	}
	public int MillionScore {
		get { return _millionScore; }
		set { _millionScore = value; }
	}
	public int ArenaPoint {
		get { return _arenaPoint; }
		set { _arenaPoint = value; }
	}
	public int GangContribution {
		get { return _gangContribution; }
		set { _gangContribution = value; }
	}
	public int TrialPoint {
		get { return _trialPoint; }
		set { _trialPoint = value; }
	}
	public int RankPoint {
		get { return _rankPoint; }
		set { _rankPoint = value; }
	}
	public int WorldBossScore {
		get { return _worldBossScore; }
		set { _worldBossScore = value; }
	}
}
