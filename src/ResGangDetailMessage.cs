/*
 * Carries the player's full guild as a GangDetailInfo bean, followed by the player's own
 * GangMemberSelfInfo bean. The order matters because the reader has no tag to tell the two apart,
 * and both fields are replaced on each read.
 */
using System.IO;

/// <summary>
/// The player's guild in full and the player's own guild state. Id 909264.
/// </summary>
public class ResGangDetailMessage : Message {
	private GangDetailInfo _detail = new GangDetailInfo();
	private GangMemberSelfInfo _selfInfo = new GangMemberSelfInfo();

	public ResGangDetailMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _detail);
		SerializeUtils.WriteBean(stream, _selfInfo);
	}

	public override void Deserialize(Stream stream) {
		_detail = SerializeUtils.ReadBean<GangDetailInfo>(stream);
		_selfInfo = SerializeUtils.ReadBean<GangMemberSelfInfo>(stream);
	}

	public GangDetailInfo Detail {
		get { return _detail; }
		set { _detail = value; }
	}
	public GangMemberSelfInfo SelfInfo {
		get { return _selfInfo; }
		set { _selfInfo = value; }
	}
	public override int GetId() {
		return 909264;
	}
}
