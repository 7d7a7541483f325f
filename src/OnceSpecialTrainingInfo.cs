using System.IO;

/// <summary>
/// The result of one training of a many-times special training: the buff level reached and the
/// crossed bombs.
/// </summary>
public class OnceSpecialTrainingInfo : IMessageSerialize {
	private int _buffId;
	private int _level;
	private int _crossBomb;

	public OnceSpecialTrainingInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _buffId);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _crossBomb);
	}

	public void Deserialize(Stream stream) {
		_buffId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_crossBomb = SerializeUtils.ReadInt(stream);
	}

	public int BuffId {
		get { return _buffId; }
		set { _buffId = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int CrossBomb {
		get { return _crossBomb; }
		set { _crossBomb = value; }
	}
}
