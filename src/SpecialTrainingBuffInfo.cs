using System.IO;

/// <summary>
/// The level one special training buff of a character has reached.
/// </summary>
public class SpecialTrainingBuffInfo : IMessageSerialize {
	private int _buffId;
	private int _level;

	public SpecialTrainingBuffInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _buffId);
		SerializeUtils.WriteInt(stream, _level);
	}

	public void Deserialize(Stream stream) {
		_buffId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
	}

	public int BuffId {
		get { return _buffId; }
		set { _buffId = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}
}
