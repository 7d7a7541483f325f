/*
 * Carries two ints, the result and then the challenge id. Deserialize reads them back in that same
 * order.
 */
using System.IO;

/// <summary>
/// The result of taking a challenge reward; 0 is success. Id 314162.
/// </summary>
public class ResLimitTimeChallengeRewardMessage : Message {
	private int _result;
	/// <summary>
	/// Names which challenge the result is about, so a receiver can tell replies for different
	/// challenges apart.
	/// </summary>
	private int _limitTimeChallengeId;

	public ResLimitTimeChallengeRewardMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _limitTimeChallengeId);
	}

	public override void Deserialize(Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_limitTimeChallengeId = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}
	public int LimitTimeChallengeId {
		get { return _limitTimeChallengeId; }
		set { _limitTimeChallengeId = value; }
	}
	public override int GetId() {
		return 314162;
	}
}
