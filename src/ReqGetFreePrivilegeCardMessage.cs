using System.IO;

/// <summary>
/// Takes the free privilege card; the state comes back as ResFreePrivilegeStateMessage. Id 912160.
/// </summary>
public class ReqGetFreePrivilegeCardMessage : Message {
	public ReqGetFreePrivilegeCardMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 912160;
	}
}
