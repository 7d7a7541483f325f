using System.IO;

/// <summary>
/// Ends this player's guild support. Id 909173.
/// </summary>
public class ReqGangSupportEndMessage : Message {
	public ReqGangSupportEndMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 909173;
	}
}
