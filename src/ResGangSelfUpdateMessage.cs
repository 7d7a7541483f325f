/*
 * Carries the player's own guild state as one GangMemberSelfInfo bean, the same bean type
 * ResGangDetailMessage sends after the full guild detail.
 */
using System.IO;

/// <summary>
/// The player's own guild state. Id 909275.
/// </summary>
public class ResGangSelfUpdateMessage : Message {
	private GangMemberSelfInfo _info = new GangMemberSelfInfo();

	public ResGangSelfUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
	}

	public override void Deserialize(Stream stream) {
		_info = SerializeUtils.ReadBean<GangMemberSelfInfo>(stream);
	}

	public GangMemberSelfInfo Info {
		get { return _info; }
		set { _info = value; }
	}
	public override int GetId() {
		return 909275;
	}
}
