/*
 * Carries the guild battle result as a raw 32-bit int meant to be read as a GangBattleResult; no
 * conversion or check happens here.
 */
using System.IO;

/// <summary>
/// The guild battle result (a GangBattleResult). Id 920274.
/// </summary>
public class ResGangBattleWinOrLostMessage : Message {
	private int _result;

	public ResGangBattleWinOrLostMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}
	public override int GetId() {
		return 920274;
	}
}
