using System.IO;

/// <summary>
/// The ball on one road of the Ichigo trial: its ball id (0: the road is empty) and the uid the
/// server knows it by.
/// </summary>
public class RoadBall : IMessageSerialize {
	private int _ballId;
	private string _uid;

	public RoadBall() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _ballId);
		SerializeUtils.WriteString(stream, _uid);
	}

	public void Deserialize(Stream stream) {
		_ballId = SerializeUtils.ReadInt(stream);
		_uid = SerializeUtils.ReadString(stream);
	}

	public int BallId {
		get { return _ballId; }
		set { _ballId = value; }
	}

	public string Uid {
		get { return _uid; }
		set { _uid = value; }
	}
}
