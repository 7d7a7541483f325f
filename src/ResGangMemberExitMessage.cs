using System.IO;

/// <summary>
/// A member left the guild; the player's own id means the player left. Id 909272.
/// </summary>
public class ResGangMemberExitMessage : Message {
	private long _playerId;

	public ResGangMemberExitMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
	}

	public override void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public override int GetId() {
		return 909272;
	}
}
