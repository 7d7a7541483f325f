using System.IO;

/// <summary>
/// The destiny fight state of one hero: the hero, the last difficulty passed and the highest difficulty reached.
/// </summary>
public class DestinyInfo : IMessageSerialize {
	private int _character;
	private int _lastDifficulty;
	private int _difficult;

	public DestinyInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _lastDifficulty);
		SerializeUtils.WriteInt(stream, _difficult);
	}

	public void Deserialize(Stream stream) {
		_character = SerializeUtils.ReadInt(stream);
		_lastDifficulty = SerializeUtils.ReadInt(stream);
		_difficult = SerializeUtils.ReadInt(stream);
	}

	public int Character {
		get { return _character; }
		set { _character = value; }
	}
	public int LastDifficulty {
		get { return _lastDifficulty; }
		set { _lastDifficulty = value; }
	}
	public int Difficult {
		get { return _difficult; }
		set { _difficult = value; }
	}
}
