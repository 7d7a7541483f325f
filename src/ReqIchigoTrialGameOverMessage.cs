using System.IO;

/// <summary>
/// Ends the Ichigo trial run; answered by ResIchigoTrialGameOverMessage. Id 913162.
/// </summary>
public class ReqIchigoTrialGameOverMessage : Message {
	public ReqIchigoTrialGameOverMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 913162;
	}
}
