using System.IO;

/// <summary>
/// Asks for the soul trial opponent; answered by ResSoulTrialOppenentMessage. Id 913160.
/// </summary>
public class ReqGetSoulTrialOppenentMessage : Message {
	public ReqGetSoulTrialOppenentMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 913160;
	}
}
