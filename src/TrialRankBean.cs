/*
 * Encodes one trial ranking row as a string followed by an int, written and read in that same
 * order.
 */
using System.IO;

/// <summary>
/// One row of the trial ranking.
/// </summary>
public class TrialRankBean : IMessageSerialize {
	private string _playerName;
	private int _score;

	public TrialRankBean() {
	}

	/// <summary>
	/// The name goes before the score; Deserialize must keep that order.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _score);
	}

	public void Deserialize(Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_score = SerializeUtils.ReadInt(stream);
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}
}
