using System.IO;

/// <summary>
/// Asks for the Ichigo trial ranking; answered by ResIchigoTrialRankListMessage. Id 913163.
/// </summary>
public class ReqIchigoTrialRankListMessage : Message {
	public ReqIchigoTrialRankListMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 913163;
	}
}
