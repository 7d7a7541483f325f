using System.IO;

/// <summary>
/// A soul resonance skill of a team: skill id, level and whether it is enabled (1).
/// </summary>
public class SoulResonance : IMessageSerialize {
	private int _skillId;
	private int _level;
	private int _isEnable;

	public SoulResonance() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _isEnable);
	}

	public void Deserialize(Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_isEnable = SerializeUtils.ReadInt(stream);
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int IsEnable {
		get { return _isEnable; }
		set { _isEnable = value; }
	}
}
