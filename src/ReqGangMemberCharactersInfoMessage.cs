/*
 * Carries one guild member id. The caller sets MemberId, Serialize writes it as a single long, and
 * Deserialize reads that long back into the same field.
 */
using System.IO;

/// <summary>
/// Asks for one member's characters; answered by ResGangMemberCharactersInfoMessage. Id 909168.
/// </summary>
public class ReqGangMemberCharactersInfoMessage : Message {
	private long _memberId;

	public ReqGangMemberCharactersInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		// The whole body is this one long, so both sides must agree it is a long.
		SerializeUtils.WriteLong(stream, _memberId);
	}

	public override void Deserialize(Stream stream) {
		_memberId = SerializeUtils.ReadLong(stream);
	}

	public long MemberId {
		get { return _memberId; }
		set { _memberId = value; }
	}
	public override int GetId() {
		return 909168;
	}
}
