/*
 * Writes the skill id and then the enhance value as two ints, read back in the same order.
 */
using System.IO;

/// <summary>
/// One skill of a character; Enhance is in ten-thousandths.
/// </summary>
public class SkillInfo : IMessageSerialize {
	private int _skillId;
	/// <summary>
	/// For example, a value of 2500 stands for 0.25.
	/// </summary>
	private int _enhance;

	public SkillInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _enhance);
	}

	public void Deserialize(Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_enhance = SerializeUtils.ReadInt(stream);
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}

	public int Enhance {
		get { return _enhance; }
		set { _enhance = value; }
	}
}
