/*
 * Serializes the opponent as a string name followed by five ints (player level, character id,
 * stage level, growth level, fighting) and reads them back in that order.
 */
using System.IO;

/// <summary>
/// The soul trial opponent: player name and level and the hero fought.
/// </summary>
public class SoulTrialOppenentInfo : IMessageSerialize {
	/// <summary>
	/// Has no default value, so it stays unset until Deserialize or the PlayerName setter assigns
	/// it.
	/// </summary>
	private string _playerName;
	private int _playerLevel;
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _fighting;

	public SoulTrialOppenentInfo() {
	}

	public void Serialize(Stream stream) {
		// The name comes first, so every int after it is read from the right place only if
		// ReadString consumes exactly what WriteString wrote.
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _fighting);
	}

	public void Deserialize(Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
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
