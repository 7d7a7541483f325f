using System.IO;

/// <summary>
/// Gives the item the member PlayerId wished for; answered by ResGivePrayItemMessage. Id 924161.
/// </summary>
public class ReqGivePrayItemMessage : Message {
	private long _playerId;

	public ReqGivePrayItemMessage() {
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
		return 924161;
	}
}
