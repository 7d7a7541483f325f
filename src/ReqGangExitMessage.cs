using System.IO;

/// <summary>
/// Leaves the guild; carries nothing. Id 909164.
/// </summary>
public class ReqGangExitMessage : Message {
	public ReqGangExitMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 909164;
	}
}
