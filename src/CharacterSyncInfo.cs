/*
 * Round-trips four ints in a fixed order shared by Serialize and Deserialize: character id, stage
 * level, growth level and fighting power.
 */
using System.IO;

/// <summary>
/// A hero as seen by other players: id, rank, growth and fighting power.
/// </summary>
public class CharacterSyncInfo : IMessageSerialize {
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _fighting;

	public CharacterSyncInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		// Fighting is the last field and the only one beyond CharacterSimpleInfo's three, so the
		// two layouts are not interchangeable on the stream.
		SerializeUtils.WriteInt(stream, _fighting);
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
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
	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}
}
