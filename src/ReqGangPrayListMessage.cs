using System.IO;

/// <summary>
/// Asks for the guild's wishes; answered by ResGangPrayListMessage. Id 924160.
/// </summary>
public class ReqGangPrayListMessage : Message {
	public ReqGangPrayListMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 924160;
	}
}
