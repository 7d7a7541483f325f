/*
 * Sends two ints and one long over a stream in the order today-signed flag, month sign-in count,
 * server time, and reads them back in that order.
 */
using System.IO;

/// <summary>
/// Sign-in state: TodaySigned is 1 once signed today; SystemTime is the server's unix time.
/// </summary>
public class SigninInfo : IMessageSerialize {
	private int _todaySigned;
	private int _monthSignedNum;
	private long _systemTime;

	public SigninInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _todaySigned);
		SerializeUtils.WriteInt(stream, _monthSignedNum);
		// The time is the only long field, so Deserialize must read it with ReadLong to stay
		// aligned.
		SerializeUtils.WriteLong(stream, _systemTime);
	}

	public void Deserialize(Stream stream) {
		_todaySigned = SerializeUtils.ReadInt(stream);
		_monthSignedNum = SerializeUtils.ReadInt(stream);
		_systemTime = SerializeUtils.ReadLong(stream);
	}

	public int TodaySigned {
		get { return _todaySigned; }
		set { _todaySigned = value; }
	}

	public int MonthSignedNum {
		get { return _monthSignedNum; }
		set { _monthSignedNum = value; }
	}

	public long SystemTime {
		get { return _systemTime; }
		set { _systemTime = value; }
	}
}
