/*
 * Sends one character id as an int, the only field of the request; Deserialize reads it back into
 * the same field, so the body is that single value.
 */
using System.IO;

/// <summary>
/// Starts guild support with the character CharacterId. Id 909174.
/// </summary>
public class ReqGangSupportStartMessage : Message {
	private int _characterId;

	public ReqGangSupportStartMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
	}

	public override void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public override int GetId() {
		return 909174;
	}
}
