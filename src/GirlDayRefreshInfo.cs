/*
 * Wire record of a girl's daily refresh: three ints, written and read in the fixed order id,
 * today's count, emotion. Unlike GirlInfo, it has no buff level between the id and today's count,
 * so the two layouts cannot be read as each other.
 */
using System.IO;

/// <summary>
/// A girl's daily refresh: which girl, dates today and her emotion.
/// </summary>
public class GirlDayRefreshInfo : IMessageSerialize {
	private int _girlId;
	private int _todayTimes;
	private int _emotion;

	public GirlDayRefreshInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
		SerializeUtils.WriteInt(stream, _todayTimes);
		SerializeUtils.WriteInt(stream, _emotion);
	}

	public void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
		_todayTimes = SerializeUtils.ReadInt(stream);
		_emotion = SerializeUtils.ReadInt(stream);
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}

	public int TodayTimes {
		get { return _todayTimes; }
		set { _todayTimes = value; }
	}

	public int Emotion {
		get { return _emotion; }
		set { _emotion = value; }
	}
}
