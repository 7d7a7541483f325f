using System.IO;

/// <summary>
/// Collects the reward for being worshipped; answered by ResGangWorshipPrizeMessage. Id 909176.
/// </summary>
public class ReqGangWorshipPrizeMessage : Message {
	public ReqGangWorshipPrizeMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 909176;
	}
}
