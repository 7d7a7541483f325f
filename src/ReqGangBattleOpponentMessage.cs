using System.IO;

/// <summary>
/// Asks for the opponents to fight; answered by ResGangBattleOpponentMessage. Id 920163.
/// </summary>
public class ReqGangBattleOpponentMessage : Message {
	public ReqGangBattleOpponentMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 920163;
	}
}
