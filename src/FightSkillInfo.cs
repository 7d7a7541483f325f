/*
 * Sends a fight skill as two ints, the skill id first and its level second, written and read in
 * that one order.
 */
using System.IO;

/// <summary>
/// A skill and its level as used in a fight.
/// </summary>
public class FightSkillInfo : IMessageSerialize {
	private int _skillId;
	private int _skillLevel;

	public FightSkillInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _skillLevel);
	}

	/// <summary>
	/// Replaces both fields with the next two ints of the stream.
	/// </summary>
	public void Deserialize(Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_skillLevel = SerializeUtils.ReadInt(stream);
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}
	public int SkillLevel {
		get { return _skillLevel; }
		set { _skillLevel = value; }
	}
}
