using System.IO;

/// <summary>
/// Asks for the guilds that can be joined; answered by ResGangAllInfoMessage. Id 909167.
/// </summary>
public class ReqGangInfoMessage : Message {
	public ReqGangInfoMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 909167;
	}
}
