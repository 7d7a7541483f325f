using System.IO;

/// <summary>
/// One lane of an Ichigo trial ball refresh: the ball's kind (0: no ball in the lane) and the uid the
/// server knows it by.
/// </summary>
public class RoadBall : IMessageSerialize {
	private int _ballId;
	private string _uid;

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
