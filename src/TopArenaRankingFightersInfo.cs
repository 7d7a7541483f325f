/*
 * Encodes one ranked hero as three ints, in the same order in Serialize and Deserialize.
 */
using System.IO;

/// <summary>
/// One fighter of a top arena ranking entry.
/// </summary>
public class TopArenaRankingFightersInfo : IMessageSerialize {
	private int _characterId;
	private int _characterStage;
	private int _growthLevel;

	public TopArenaRankingFightersInfo() {
	}

	/// <summary>
	/// Unlike the fighter beans, this bean holds no list, so it is always three ints in a row.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStage);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStage = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterStage {
		get { return _characterStage; }
		set { _characterStage = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
