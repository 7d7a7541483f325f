using System.IO;

/// <summary>
/// Asks for the guild's applied fighters; answered by ResGangBattleApplyedInfosMessage. Id 920161.
/// </summary>
public class ReqGangBattleApplyedInfosMessage : Message {
	public ReqGangBattleApplyedInfosMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 920161;
	}
}
