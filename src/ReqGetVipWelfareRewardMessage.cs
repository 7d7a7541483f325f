using System.IO;

/// <summary>
/// Takes the VIP welfare reward; answered by ResGetVipWelfareRewardMessage. Id 925160.
/// </summary>
public class ReqGetVipWelfareRewardMessage : Message {
	public ReqGetVipWelfareRewardMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 925160;
	}
}
