using System.IO;

/// <summary>
/// The HP left to one character (in ten-thousandths of his maximum) in the soul trial or world boss.
/// </summary>
public class SoulTrialHp : IMessageSerialize {
	private int _characterId;
	private int _characterHp;

	public SoulTrialHp() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterHp);
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterHp = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterHp {
		get { return _characterHp; }
		set { _characterHp = value; }
	}
}
