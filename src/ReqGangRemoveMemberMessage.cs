/*
 * Holds the id of the member to remove as a long; Serialize writes only that value and Deserialize
 * reads it back into the same field.
 */
using System.IO;

/// <summary>
/// The captain removes the member PlayerId. Id 909171.
/// </summary>
public class ReqGangRemoveMemberMessage : Message {
	private long _playerId;

	public ReqGangRemoveMemberMessage() {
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
		return 909171;
	}
}
