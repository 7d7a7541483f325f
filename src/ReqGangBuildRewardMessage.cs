using System.IO;

/// <summary>
/// Collects the guild building reward; answered by ResGangBuildRewardMessage. Id 921160.
/// </summary>
public class ReqGangBuildRewardMessage : Message {
	public ReqGangBuildRewardMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 921160;
	}
}
