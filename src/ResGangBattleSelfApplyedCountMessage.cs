/*
 * Carries one int count of the guild's applicants, written by Serialize and read back by
 * Deserialize.
 */
using System.IO;

/// <summary>
/// How many of the guild have applied. Id 920272.
/// </summary>
public class ResGangBattleSelfApplyedCountMessage : Message {
	private int _count;

	public ResGangBattleSelfApplyedCountMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _count);
	}

	public override void Deserialize(Stream stream) {
		_count = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Settable so a message can be built and serialized with a chosen count.
	/// </summary>
	public int Count {
		get { return _count; }
		set { _count = value; }
	}
	public override int GetId() {
		return 920272;
	}
}
