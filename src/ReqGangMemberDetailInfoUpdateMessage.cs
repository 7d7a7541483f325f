/*
 * Has the same one-long body as the member characters request, so only the value GetId returns
 * tells the two apart.
 */
using System.IO;

/// <summary>
/// Asks for one member's details; answered by ResGangMemberDetailInfoUpdateMessage. Id 909169.
/// </summary>
public class ReqGangMemberDetailInfoUpdateMessage : Message {
	private long _memberId;

	public ReqGangMemberDetailInfoUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		// A zero MemberId is still written and sent as a normal value.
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
		return 909169;
	}
}
