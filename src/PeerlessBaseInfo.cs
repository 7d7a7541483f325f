/*
 * Bundles the peerless season state with five reward lists and moves them through a stream. Seven
 * ints and then the BattleGroup string go first. Each list follows as a short count and that many
 * beans, in the order login, win, fail, ranking, worship. Deserialize mirrors that order exactly
 * and builds fresh lists. The Get methods hand out the live lists, so a caller that edits one
 * changes what Serialize writes next.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The peerless (warriors) season: State is a TimeSlot value, LeftTime the seconds left in it;
/// the rewards and the daily limits.
/// </summary>
public class PeerlessBaseInfo : IMessageSerialize {
	/// <summary>
	/// Kept as a raw int, so any value round-trips even if it is not a defined TimeSlot.
	/// </summary>
	private int _state;
	private int _leftTime;
	/// <summary>
	/// Travels through WriteInt like the counters, so any int survives, not just 0 and 1.
	/// </summary>
	private int _isReceiveReward;
	private int _postFightTime;
	private int _worshipNum;
	private int _dailyRewardSessions;
	private int _loginRewardCondition;
	private string _battleGroup;
	/// <summary>
	/// Every list starts empty rather than null. A fresh instance therefore serializes as five zero
	/// counts instead of failing on Count.
	/// </summary>
	private List<ItemInfo> _loginReward = new List<ItemInfo>();
	private List<ItemInfo> _winReward = new List<ItemInfo>();
	private List<ItemInfo> _failReward = new List<ItemInfo>();
	private List<PeerlessRankingReward> _rankingReward = new List<PeerlessRankingReward>();
	private List<ItemInfo> _worshipReward = new List<ItemInfo>();

	public PeerlessBaseInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteInt(stream, _leftTime);
		SerializeUtils.WriteInt(stream, _isReceiveReward);
		SerializeUtils.WriteInt(stream, _postFightTime);
		SerializeUtils.WriteInt(stream, _worshipNum);
		SerializeUtils.WriteInt(stream, _dailyRewardSessions);
		SerializeUtils.WriteInt(stream, _loginRewardCondition);
		SerializeUtils.WriteString(stream, _battleGroup);
		// Each list is framed by a 16-bit count, so the format carries at most 32767 entries per
		// list. For 3 login rewards this writes 3, then three ItemInfo beans.
		SerializeUtils.WriteShort(stream, (short)_loginReward.Count);
		for (int i = 0; i < _loginReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _loginReward[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_winReward.Count);
		for (int i = 0; i < _winReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _winReward[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_failReward.Count);
		for (int i = 0; i < _failReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _failReward[i]);
		}
		// Each ranking reward carries its own item list, so every bean written in this loop also
		// writes its own count and items.
		SerializeUtils.WriteShort(stream, (short)_rankingReward.Count);
		for (int i = 0; i < _rankingReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _rankingReward[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_worshipReward.Count);
		for (int i = 0; i < _worshipReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _worshipReward[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_state = SerializeUtils.ReadInt(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
		_isReceiveReward = SerializeUtils.ReadInt(stream);
		_postFightTime = SerializeUtils.ReadInt(stream);
		_worshipNum = SerializeUtils.ReadInt(stream);
		_dailyRewardSessions = SerializeUtils.ReadInt(stream);
		_loginRewardCondition = SerializeUtils.ReadInt(stream);
		_battleGroup = SerializeUtils.ReadString(stream);
		// A new list is built rather than the old one cleared. A list taken earlier from
		// GetLoginReward keeps its old entries and no longer belongs to this object.
		_loginReward = new List<ItemInfo>();
		// The count is read before any bean. A zero count leaves the list empty and moves straight
		// on to the win rewards.
		int _loginRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _loginRewardLength; i++) {
			_loginReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_winReward = new List<ItemInfo>();
		int _winRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _winRewardLength; i++) {
			_winReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_failReward = new List<ItemInfo>();
		int _failRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _failRewardLength; i++) {
			_failReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		// The ranking count is followed by whole PeerlessRankingReward beans, each reading its own
		// nested item list before the next one starts.
		_rankingReward = new List<PeerlessRankingReward>();
		int _rankingRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankingRewardLength; i++) {
			_rankingReward.Add(SerializeUtils.ReadBean<PeerlessRankingReward>(stream));
		}
		_worshipReward = new List<ItemInfo>();
		int _worshipRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _worshipRewardLength; i++) {
			_worshipReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}

	public int IsReceiveReward {
		get { return _isReceiveReward; }
		set { _isReceiveReward = value; }
	}

	public int PostFightTime {
		get { return _postFightTime; }
		set { _postFightTime = value; }
	}

	public int WorshipNum {
		get { return _worshipNum; }
		set { _worshipNum = value; }
	}

	public int DailyRewardSessions {
		get { return _dailyRewardSessions; }
		set { _dailyRewardSessions = value; }
	}

	public int LoginRewardCondition {
		get { return _loginRewardCondition; }
		set { _loginRewardCondition = value; }
	}

	public string BattleGroup {
		get { return _battleGroup; }
		set { _battleGroup = value; }
	}

	/// <summary>
	/// Returns the live list, not a copy, so adding to it changes what the next Serialize sends.
	/// </summary>
	public List<ItemInfo> GetLoginReward() {
		return _loginReward;
	}

	public List<ItemInfo> GetWinReward() {
		return _winReward;
	}

	public List<ItemInfo> GetFailReward() {
		return _failReward;
	}

	public List<PeerlessRankingReward> GetRankingReward() {
		return _rankingReward;
	}

	public List<ItemInfo> GetWorshipReward() {
		return _worshipReward;
	}
}
