/*
 * Holds five counters for one player's run of this mode and moves them to and from a stream as a
 * flat run of ints. Serialize and Deserialize must keep the same field order, because nothing in
 * the stream names the fields.
 */
using System.IO;

/// <summary>
/// 回忆之路基本信息: times left, passes, passes already rewarded, bought times and the seconds until
/// the cycle reward.
/// </summary>
public class MemoryRoadBaseInfo : IMessageSerialize {
	private int _reduceTimes;
	private int _winTimes;
	private int _receivedWinTimes;
	private int _buyTimes;
	private int _cycleRewardCdSeconds;

	public MemoryRoadBaseInfo() {
	}

	/// <summary>
	/// Writes the five ints in declaration order. The stream has no tags or lengths, so a reader
	/// cannot recover from a mismatch, and reordering these calls breaks every receiver.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _reduceTimes);
		SerializeUtils.WriteInt(stream, _winTimes);
		SerializeUtils.WriteInt(stream, _receivedWinTimes);
		SerializeUtils.WriteInt(stream, _buyTimes);
		SerializeUtils.WriteInt(stream, _cycleRewardCdSeconds);
	}

	/// <summary>
	/// Overwrites every field from the stream in the order Serialize wrote them, so no field keeps
	/// a value from before the read.
	/// </summary>
	public void Deserialize(Stream stream) {
		_reduceTimes = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
		_receivedWinTimes = SerializeUtils.ReadInt(stream);
		_buyTimes = SerializeUtils.ReadInt(stream);
		_cycleRewardCdSeconds = SerializeUtils.ReadInt(stream);
	}

	public int ReduceTimes {
		get { return _reduceTimes; }
		set { _reduceTimes = value; }
	}

	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}

	public int ReceivedWinTimes {
		get { return _receivedWinTimes; }
		set { _receivedWinTimes = value; }
	}

	public int BuyTimes {
		get { return _buyTimes; }
		set { _buyTimes = value; }
	}

	public int CycleRewardCdSeconds {
		get { return _cycleRewardCdSeconds; }
		set { _cycleRewardCdSeconds = value; }
	}
}
