using System.IO;

/// <summary>
/// One row of the butterfly small game: how long the butterfly flies (seconds) and the score it gives.
/// </summary>
public class RateScore : IMessageSerialize {
	private int _rate;
	private int _score;

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _rate);
		SerializeUtils.WriteInt(stream, _score);
	}

	public void Deserialize(Stream stream) {
		_rate = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
	}

	public int Rate {
		get { return _rate; }
		set { _rate = value; }
	}
	public int Score {
		get { return _score; }
		set { _score = value; }
	}
}
