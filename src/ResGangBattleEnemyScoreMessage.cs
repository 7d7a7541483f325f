/*
 * Carries the opposing guild's score as one 32-bit int, which Serialize writes and Deserialize
 * reads; the body holds nothing else.
 */
using System.IO;

/// <summary>
/// The opposing guild's score. Id 920262.
/// </summary>
public class ResGangBattleEnemyScoreMessage : Message {
	private int _score;

	public ResGangBattleEnemyScoreMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
	}

	public override void Deserialize(Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	public override int GetId() {
		return 920262;
	}
}
