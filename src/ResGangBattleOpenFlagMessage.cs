/*
 * Carries whether the guild battle is open as one 32-bit int, with 1 meaning open; nothing else is
 * written or read.
 */
using System.IO;

/// <summary>
/// Whether the guild battle is open (1). Id 920267.
/// </summary>
public class ResGangBattleOpenFlagMessage : Message {
	private int _flag;

	public ResGangBattleOpenFlagMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _flag);
	}

	public override void Deserialize(Stream stream) {
		_flag = SerializeUtils.ReadInt(stream);
	}

	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}
	public override int GetId() {
		return 920267;
	}
}
