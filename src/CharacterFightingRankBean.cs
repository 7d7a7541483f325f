/*
 * Moves one ranking entry through a stream as four ints (hero id, stage, growth, fighting), then a
 * long player id, the player name, an int VIP level and the guild name. The getters and setters
 * only hold these values between the two calls.
 */
using System.IO;

/// <summary>
/// One entry of the hero fighting-power ranking: the hero, its owner and guild.
/// </summary>
public class CharacterFightingRankBean : IMessageSerialize {
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _fighting;
	private long _playerId;
	private string _playerName;
	private int _vipLevel;
	private string _gangName;

	public CharacterFightingRankBean() {
	}

	/// <summary>
	/// The write order here is the wire layout. Deserialize reads the fields back in exactly this
	/// order, so adding or moving a field means changing both methods alike.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		// The player id is the only long field; writing it as an int would shift every later field
		// on the reader side.
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteString(stream, _gangName);
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_gangName = SerializeUtils.ReadString(stream);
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
	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}
}
