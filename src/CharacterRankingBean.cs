/*
 * Round-trips one ranking row as five ints in a fixed order: character id, fight time, win ratio,
 * fight-time ratio and rank change.
 */
using System.IO;

/// <summary>
/// One row of the character win-rate ranking. WinRatio and FightTimeRatio are in ten-thousandths;
/// DeltaRank is the change since the last ranking (positive = up).
/// </summary>
public class CharacterRankingBean : IMessageSerialize {
	private int _characterId;
	private int _fightTime;
	private int _winRatio;
	private int _fightTimeRatio;
	private int _deltaRank;

	public CharacterRankingBean() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _fightTime);
		// A stored win ratio of 5234 stands for 52.34% (5234 / 10000).
		SerializeUtils.WriteInt(stream, _winRatio);
		SerializeUtils.WriteInt(stream, _fightTimeRatio);
		// A DeltaRank of -3 means the character dropped three places since the last ranking; 0
		// means unchanged.
		SerializeUtils.WriteInt(stream, _deltaRank);
	}

	/// <summary>
	/// Reads in the same order Serialize writes. Swapping two int fields would raise no error at
	/// run time and would silently mix their values.
	/// </summary>
	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		_winRatio = SerializeUtils.ReadInt(stream);
		_fightTimeRatio = SerializeUtils.ReadInt(stream);
		_deltaRank = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}

	public int WinRatio {
		get { return _winRatio; }
		set { _winRatio = value; }
	}

	public int FightTimeRatio {
		get { return _fightTimeRatio; }
		set { _fightTimeRatio = value; }
	}

	public int DeltaRank {
		get { return _deltaRank; }
		set { _deltaRank = value; }
	}
}
