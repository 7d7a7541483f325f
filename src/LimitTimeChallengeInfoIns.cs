/*
 * Wire record of one limited-time challenge: six ints, written and read in the order id, status,
 * progress value, total, seconds left and IsOverSee. The fields carry no checks, so the reader
 * gets exactly the numbers the writer stored.
 */
using System.IO;

/// <summary>
/// One limited-time challenge: id, status, progress and total, seconds left and whether it is over and seen.
/// </summary>
public class LimitTimeChallengeInfoIns : IMessageSerialize {
	private int _limitTimeChallengeId;
	private int _status;
	private int _value;
	private int _total;
	private int _reduceSeconds;
	private int _isOverSee;

	public LimitTimeChallengeInfoIns() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _limitTimeChallengeId);
		SerializeUtils.WriteInt(stream, _status);
		SerializeUtils.WriteInt(stream, _value);
		SerializeUtils.WriteInt(stream, _total);
		SerializeUtils.WriteInt(stream, _reduceSeconds);
		SerializeUtils.WriteInt(stream, _isOverSee);
	}

	public void Deserialize(Stream stream) {
		_limitTimeChallengeId = SerializeUtils.ReadInt(stream);
		_status = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
		_total = SerializeUtils.ReadInt(stream);
		_reduceSeconds = SerializeUtils.ReadInt(stream);
		_isOverSee = SerializeUtils.ReadInt(stream);
	}

	public int LimitTimeChallengeId {
		get { return _limitTimeChallengeId; }
		set { _limitTimeChallengeId = value; }
	}
	public int Status {
		get { return _status; }
		set { _status = value; }
	}
	/// <summary>
	/// Nothing here keeps Value within Total: a progress of 12 against a total of 10, or a total of
	/// 0, is stored and sent as it is.
	/// </summary>
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
	public int Total {
		get { return _total; }
		set { _total = value; }
	}
	public int ReduceSeconds {
		get { return _reduceSeconds; }
		set { _reduceSeconds = value; }
	}
	public int IsOverSee {
		get { return _isOverSee; }
		set { _isOverSee = value; }
	}
}
