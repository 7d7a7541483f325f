/*
 * Carries a member's new name: the member's 64-bit id, then the name as a string, in that order in
 * both Serialize and Deserialize.
 */
using System.IO;

/// <summary>
/// A member's new name. Id 909269.
/// </summary>
public class ResGangMemberChangeNameMessage : Message {
	private long _memberId;
	private string _memberName;

	public ResGangMemberChangeNameMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _memberId);
		SerializeUtils.WriteString(stream, _memberName);
	}

	public override void Deserialize(Stream stream) {
		_memberId = SerializeUtils.ReadLong(stream);
		_memberName = SerializeUtils.ReadString(stream);
	}

	public long MemberId {
		get { return _memberId; }
		set { _memberId = value; }
	}
	public string MemberName {
		get { return _memberName; }
		set { _memberName = value; }
	}
	public override int GetId() {
		return 909269;
	}
}
