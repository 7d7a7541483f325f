using System.IO;

/// <summary>
/// Asks for the opposing guild's fighters; answered by ResGangBattleOppoFightersInfoMessage. Id 920162.
/// </summary>
public class ReqGangBattleOppoFightersInfoMessage : Message {
	public ReqGangBattleOppoFightersInfoMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 920162;
	}
}
