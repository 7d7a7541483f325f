/*
 * Packs one battle fighter as three ints, hero id, stage level and growth level, written and read
 * in that order; GangBattleFighterInfo carries a counted list of these, so changing this order
 * changes the parent's layout too.
 */
using System.IO;

/// <summary>
/// One fighter of a guild battle applicant.
/// </summary>
public class GangBattleFightCharacterInfo : IMessageSerialize {
	private int _characterId;
	private int _characterStageLevel;
	private int _growthLevel;

	public GangBattleFightCharacterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
