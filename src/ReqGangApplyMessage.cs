/*
 * Carries only the target guild's id as a long, written by Serialize and read back into the same
 * field by Deserialize.
 */
using System.IO;

/// <summary>
/// Applies to join the guild GangId. Id 909161.
/// </summary>
public class ReqGangApplyMessage : Message {
	private long _gangId;

	public ReqGangApplyMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
	}

	public override void Deserialize(Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}
	public override int GetId() {
		return 909161;
	}
}
