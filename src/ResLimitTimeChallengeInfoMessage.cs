/*
 * Carries one LimitTimeChallengeInfoIns bean as its whole body. Serialize writes the field, and
 * Deserialize replaces it with the bean read back.
 */
using System.IO;

/// <summary>
/// One time-limited challenge, new or changed. Id 314160.
/// </summary>
public class ResLimitTimeChallengeInfoMessage : Message {
	private LimitTimeChallengeInfoIns _limitTimeChallengeInfoIns = new LimitTimeChallengeInfoIns();

	public ResLimitTimeChallengeInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _limitTimeChallengeInfoIns);
	}

	public override void Deserialize(Stream stream) {
		// The field is replaced, so earlier references to the old bean are left unchanged.
		_limitTimeChallengeInfoIns = SerializeUtils.ReadBean<LimitTimeChallengeInfoIns>(stream);
	}

	public LimitTimeChallengeInfoIns LimitTimeChallengeInfoIns {
		get { return _limitTimeChallengeInfoIns; }
		set { _limitTimeChallengeInfoIns = value; }
	}
	public override int GetId() {
		return 314160;
	}
}
