/*
 * Carries the guild application outcome as one 32-bit int, where 1 means success; the code keeps
 * any value as it arrives and does not check it.
 */
using System.IO;

/// <summary>
/// Whether the guild's application succeeded (1). Id 920264.
/// </summary>
public class ResGangBattleGangApplyMessage : Message {
	private int _apply;

	public ResGangBattleGangApplyMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _apply);
	}

	public override void Deserialize(Stream stream) {
		_apply = SerializeUtils.ReadInt(stream);
	}

	public int Apply {
		get { return _apply; }
		set { _apply = value; }
	}
	public override int GetId() {
		return 920264;
	}
}
