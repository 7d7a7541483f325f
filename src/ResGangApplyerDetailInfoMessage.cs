/*
 * Sends an int code followed by one GangApplyerDetailInfo bean, and reads them back in that order.
 */
using System.IO;

/// <summary>
/// One applicant's details; Res 1 means the applicant is gone. Id 909262.
/// </summary>
public class ResGangApplyerDetailInfoMessage : Message {
	private int _res;
	private GangApplyerDetailInfo _applyerDetailInfo = new GangApplyerDetailInfo();

	public ResGangApplyerDetailInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _res);
		// The bean is written even when Res is 1, so the reader always reads it after the code.
		SerializeUtils.WriteBean(stream, _applyerDetailInfo);
	}

	public override void Deserialize(Stream stream) {
		_res = SerializeUtils.ReadInt(stream);
		_applyerDetailInfo = SerializeUtils.ReadBean<GangApplyerDetailInfo>(stream);
	}

	public int Res {
		get { return _res; }
		set { _res = value; }
	}
	public GangApplyerDetailInfo ApplyerDetailInfo {
		get { return _applyerDetailInfo; }
		set { _applyerDetailInfo = value; }
	}
	public override int GetId() {
		return 909262;
	}
}
