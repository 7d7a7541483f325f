/*
 * Passes a level's world record through a message stream as two ints, the level id and then its
 * difficulty.
 */
using System.IO;

/// <summary>
/// The world record of one level; LevelDifficulty is a LevelDifficulty value.
/// </summary>
public class LevelRecord : IMessageSerialize {
	private int _levelId;
	private int _levelDifficulty;

	public LevelRecord() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _levelId);
		SerializeUtils.WriteInt(stream, _levelDifficulty);
	}

	public void Deserialize(Stream stream) {
		_levelId = SerializeUtils.ReadInt(stream);
		_levelDifficulty = SerializeUtils.ReadInt(stream);
	}

	public int LevelId {
		get { return _levelId; }
		set { _levelId = value; }
	}

	/// <summary>
	/// Kept as a raw int, so a value that no LevelDifficulty member names still passes through
	/// unchanged.
	/// </summary>
	public int LevelDifficulty {
		get { return _levelDifficulty; }
		set { _levelDifficulty = value; }
	}
}
