/*
 * Carries six ints in three pairs, each pair a daily limit followed by today's count. The pairs
 * cover the one-draw, ten-draw and special lotteries. Serialize and Deserialize walk the pairs in
 * the same order, and no other data is written.
 */
using System.IO;

/// <summary>
/// The daily limits of each lottery kind and the draws made today. Id 927261.
/// </summary>
public class ResLotteryLimitInfoMessage : Message {
	/// <summary>
	/// This class never compares a count with its limit; all six values are stored exactly as
	/// received.
	/// </summary>
	private int _oneSoulLimit;
	private int _todayOneSoulTime;
	private int _tenSoulLimit;
	private int _todayTenSoulTimes;
	private int _specialSoulLimit;
	private int _todaySpecialSoulTimes;

	public ResLotteryLimitInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _oneSoulLimit);
		SerializeUtils.WriteInt(stream, _todayOneSoulTime);
		SerializeUtils.WriteInt(stream, _tenSoulLimit);
		SerializeUtils.WriteInt(stream, _todayTenSoulTimes);
		SerializeUtils.WriteInt(stream, _specialSoulLimit);
		SerializeUtils.WriteInt(stream, _todaySpecialSoulTimes);
	}

	/// <summary>
	/// Reads in write order: limit then count for one-draw, then ten-draw, then special. Reading
	/// one field out of place would shift every later value.
	/// </summary>
	public override void Deserialize(Stream stream) {
		_oneSoulLimit = SerializeUtils.ReadInt(stream);
		_todayOneSoulTime = SerializeUtils.ReadInt(stream);
		_tenSoulLimit = SerializeUtils.ReadInt(stream);
		_todayTenSoulTimes = SerializeUtils.ReadInt(stream);
		_specialSoulLimit = SerializeUtils.ReadInt(stream);
		_todaySpecialSoulTimes = SerializeUtils.ReadInt(stream);
	}

	public int OneSoulLimit {
		get { return _oneSoulLimit; }
		set { _oneSoulLimit = value; }
	}
	public int TodayOneSoulTime {
		get { return _todayOneSoulTime; }
		set { _todayOneSoulTime = value; }
	}
	public int TenSoulLimit {
		get { return _tenSoulLimit; }
		set { _tenSoulLimit = value; }
	}
	public int TodayTenSoulTimes {
		get { return _todayTenSoulTimes; }
		set { _todayTenSoulTimes = value; }
	}
	public int SpecialSoulLimit {
		get { return _specialSoulLimit; }
		set { _specialSoulLimit = value; }
	}
	public int TodaySpecialSoulTimes {
		get { return _todaySpecialSoulTimes; }
		set { _todaySpecialSoulTimes = value; }
	}
	public override int GetId() {
		return 927261;
	}
}
