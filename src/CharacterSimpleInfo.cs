/*
 * Reads and writes three ints in a fixed order: character id, stage level and growth level. The
 * properties only hold them between calls.
 */
using System.IO;

/// <summary>
/// A hero reduced to id, rank and growth (for head icons).
/// </summary>
public class CharacterSimpleInfo : IMessageSerialize {
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;

	public CharacterSimpleInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	/// <summary>
	/// Reads in exactly the order Serialize writes; a changed order would mix up the three ints.
	/// </summary>
	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
