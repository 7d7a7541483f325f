/*
 * Carries the target member's player id as a long, written by Serialize and read by Deserialize as
 * the message's only field.
 */
using System.IO;

/// <summary>
/// Worships the member PlayerId; answered by ResGangWorshipMessage. Id 909175.
/// </summary>
public class ReqGangWorshipMessage : Message {
	private long _playerId;

	public ReqGangWorshipMessage() {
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
		return 909175;
	}
}
