using System.IO;

/// <summary>
/// The damage one character did in the last world boss fight.
/// </summary>
public class WorldBossFightData : IMessageSerialize {
	private int _charactorId;
	private int _damage;

	public WorldBossFightData() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _charactorId);
		SerializeUtils.WriteInt(stream, _damage);
	}

	public void Deserialize(Stream stream) {
		_charactorId = SerializeUtils.ReadInt(stream);
		_damage = SerializeUtils.ReadInt(stream);
	}

	public int CharactorId {
		get { return _charactorId; }
		set { _charactorId = value; }
	}

	public int Damage {
		get { return _damage; }
		set { _damage = value; }
	}
}
