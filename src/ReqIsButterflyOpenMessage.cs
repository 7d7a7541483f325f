using System.IO;

/// <summary>
/// Asks whether the butterfly event is open; answered by ResIsButterflyOpenMessage. Id 902160.
/// </summary>
public class ReqIsButterflyOpenMessage : Message {
	public ReqIsButterflyOpenMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 902160;
	}
}
