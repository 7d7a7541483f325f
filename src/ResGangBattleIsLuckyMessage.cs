/*
 * Carries a single flag for the lucky guild, written and read as one int.
 */
using System.IO;

/// <summary>
/// Whether the guild is the lucky guild (1). Id 920266.
/// </summary>
public class ResGangBattleIsLuckyMessage : Message {
	private int _isLucky;

	public ResGangBattleIsLuckyMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _isLucky);
	}

	public override void Deserialize(Stream stream) {
		_isLucky = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Kept as an int rather than a bool, so callers compare it to 1.
	/// </summary>
	public int IsLucky {
		get { return _isLucky; }
		set { _isLucky = value; }
	}
	public override int GetId() {
		return 920266;
	}
}
