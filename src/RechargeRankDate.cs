/*
 * Holds the state of one ranking event and moves it over the stream in a fixed order: type, the
 * start and end strings, the seconds left today, then the daily and total reward lists. Each list
 * is a short count followed by RankingReward beans. Every bean writes its own tag, level list and
 * reward list before the next one starts, so counts nest inside counts.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The state of one recharge or consume ranking event: Type is open or not, the event's start and end,
/// the seconds left today, and the daily and total ranking rewards.
/// </summary>
public class RechargeRankDate : IMessageSerialize {
	private int _type;
	private string _startTime;
	private string _endTime;
	private int _todayLeftTime;
	private List<RankingReward> _dayReward = new List<RankingReward>();
	private List<RankingReward> _sumReward = new List<RankingReward>();

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _startTime);
		SerializeUtils.WriteString(stream, _endTime);
		SerializeUtils.WriteInt(stream, _todayLeftTime);
		// For example, one daily reward with level [1, 3] and two items writes 1, then that row's
		// tag, 2, 1, 3, 2 and its two items, then the total list's count.
		SerializeUtils.WriteShort(stream, (short)_dayReward.Count);
		for (int i = 0; i < _dayReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _dayReward[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_sumReward.Count);
		for (int i = 0; i < _sumReward.Count; i++) {
			SerializeUtils.WriteBean(stream, _sumReward[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_startTime = SerializeUtils.ReadString(stream);
		_endTime = SerializeUtils.ReadString(stream);
		_todayLeftTime = SerializeUtils.ReadInt(stream);
		// New lists replace the old ones, so references from GetDayReward or GetSumReward taken
		// before this call keep the previous rows.
		_dayReward = new List<RankingReward>();
		int _dayRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _dayRewardLength; i++) {
			_dayReward.Add(SerializeUtils.ReadBean<RankingReward>(stream));
		}
		_sumReward = new List<RankingReward>();
		int _sumRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _sumRewardLength; i++) {
			_sumReward.Add(SerializeUtils.ReadBean<RankingReward>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public string StartTime {
		get { return _startTime; }
		set { _startTime = value; }
	}
	public string EndTime {
		get { return _endTime; }
		set { _endTime = value; }
	}
	public int TodayLeftTime {
		get { return _todayLeftTime; }
		set { _todayLeftTime = value; }
	}
	public List<RankingReward> GetDayReward() {
		return _dayReward;
	}
	public List<RankingReward> GetSumReward() {
		return _sumReward;
	}
}
