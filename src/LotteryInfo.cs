/*
 * Holds the lottery state in a message as seven ints, which Serialize writes and Deserialize reads
 * in one shared field order: the gold lottery's fields first, then the soul lottery's, with the
 * ten-draw flag last.
 */
using System.IO;

/// <summary>
/// Lottery state: A is the gold lottery, B the soul lottery; CdTime is the seconds until the next
/// free draw, the First flags are 1 while the first draw is still to come.
/// </summary>
public class LotteryInfo : IMessageSerialize {
	private int _aLeftCount;
	private int _aLotteryCount;
	private int _aCdTime;
	private int _bLotteryCount;
	private int _bFirstTime;
	private int _bCdTime;
	private int _silverTenFirst;

	public LotteryInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _aLeftCount);
		SerializeUtils.WriteInt(stream, _aLotteryCount);
		SerializeUtils.WriteInt(stream, _aCdTime);
		SerializeUtils.WriteInt(stream, _bLotteryCount);
		SerializeUtils.WriteInt(stream, _bFirstTime);
		SerializeUtils.WriteInt(stream, _bCdTime);
		SerializeUtils.WriteInt(stream, _silverTenFirst);
	}

	/// <summary>
	/// Reads by position with no field tags, so a stream written with a different field order or
	/// count fills the wrong fields.
	/// </summary>
	public void Deserialize(Stream stream) {
		_aLeftCount = SerializeUtils.ReadInt(stream);
		_aLotteryCount = SerializeUtils.ReadInt(stream);
		_aCdTime = SerializeUtils.ReadInt(stream);
		_bLotteryCount = SerializeUtils.ReadInt(stream);
		_bFirstTime = SerializeUtils.ReadInt(stream);
		_bCdTime = SerializeUtils.ReadInt(stream);
		_silverTenFirst = SerializeUtils.ReadInt(stream);
	}

	public int ALeftCount {
		get { return _aLeftCount; }
		set { _aLeftCount = value; }
	}

	public int ALotteryCount {
		get { return _aLotteryCount; }
		set { _aLotteryCount = value; }
	}

	/// <summary>
	/// Follows the same seconds rule as BCdTime; nothing here counts it down, so it keeps the value
	/// the last message set.
	/// </summary>
	public int ACdTime {
		get { return _aCdTime; }
		set { _aCdTime = value; }
	}

	public int BLotteryCount {
		get { return _bLotteryCount; }
		set { _bLotteryCount = value; }
	}

	public int BFirstTime {
		get { return _bFirstTime; }
		set { _bFirstTime = value; }
	}

	public int BCdTime {
		get { return _bCdTime; }
		set { _bCdTime = value; }
	}

	public int SilverTenFirst {
		get { return _silverTenFirst; }
		set { _silverTenFirst = value; }
	}
}
