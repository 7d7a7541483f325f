/*
 * Carries the player's guild score and rank as two 32-bit ints, score first. The reader must take
 * them in that order, because nothing on the wire tells them apart.
 */
using System.IO;

/// <summary>
/// The player's guild's battle score and rank. Id 209160.
/// </summary>
public class ResGangBattleScoreAndRankMessage : Message {
	private int _score;
	private int _rank;

	public ResGangBattleScoreAndRankMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _rank);
	}

	public override void Deserialize(Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
		_rank = SerializeUtils.ReadInt(stream);
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public override int GetId() {
		return 209160;
	}
}
