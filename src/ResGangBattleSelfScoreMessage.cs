/*
 * Carries the player's own guild score as one 32-bit int; the layout matches the enemy score
 * message, but this message has its own id.
 */
using System.IO;

/// <summary>
/// The player's guild's score. Id 920273.
/// </summary>
public class ResGangBattleSelfScoreMessage : Message {
	private int _score;

	public ResGangBattleSelfScoreMessage() {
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
		return 920273;
	}
}
