/*
 * Carries one member who joined as a single GangMemberInfo bean, read into a new object that
 * replaces the one made at construction.
 */
using System.IO;

/// <summary>
/// A member who joined. Id 909273.
/// </summary>
public class ResGangMemberMessage : Message {
	private GangMemberInfo _member = new GangMemberInfo();

	public ResGangMemberMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _member);
	}

	public override void Deserialize(Stream stream) {
		_member = SerializeUtils.ReadBean<GangMemberInfo>(stream);
	}

	public GangMemberInfo Member {
		get { return _member; }
		set { _member = value; }
	}
	public override int GetId() {
		return 909273;
	}
}
