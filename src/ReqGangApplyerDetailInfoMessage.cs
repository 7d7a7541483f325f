using System.IO;

/// <summary>
/// Asks for the details of one applicant to the guild GangId; answered by
/// ResGangApplyerDetailInfoMessage. Id 909162.
/// </summary>
public class ReqGangApplyerDetailInfoMessage : Message {
	private long _applyerId;
	private long _gangId;

	public ReqGangApplyerDetailInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _applyerId);
		SerializeUtils.WriteLong(stream, _gangId);
	}

	public override void Deserialize(Stream stream) {
		_applyerId = SerializeUtils.ReadLong(stream);
		_gangId = SerializeUtils.ReadLong(stream);
	}

	public long ApplyerId {
		get { return _applyerId; }
		set { _applyerId = value; }
	}
	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}
	public override int GetId() {
		return 909162;
	}
}
