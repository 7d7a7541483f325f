using System.IO;

/// <summary>
/// One day of the login reward: Received is a LoginRewardStatus value (0 can receive, 1 received,
/// 2 not yet).
/// </summary>
public class LoginRewardInfo : IMessageSerialize {
	private int _day;
	private int _received;

	public LoginRewardInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _day);
		SerializeUtils.WriteInt(stream, _received);
	}

	public void Deserialize(Stream stream) {
		_day = SerializeUtils.ReadInt(stream);
		_received = SerializeUtils.ReadInt(stream);
	}

	public int Day {
		get { return _day; }
		set { _day = value; }
	}

	public int Received {
		get { return _received; }
		set { _received = value; }
	}
}
