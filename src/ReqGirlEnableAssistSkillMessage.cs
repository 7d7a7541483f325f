/*
 * Sends the assist skill id as one int. Its body matches ReqGirlDisableAssistSkillMessage exactly,
 * and only the value returned by GetId differs between the two.
 */
using System.IO;

/// <summary>
/// Turns the assist skill AssistSkill on. Id 910163.
/// </summary>
public class ReqGirlEnableAssistSkillMessage : Message {
	private int _assistSkill;

	public ReqGirlEnableAssistSkillMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _assistSkill);
	}

	public override void Deserialize(Stream stream) {
		_assistSkill = SerializeUtils.ReadInt(stream);
	}

	public int AssistSkill {
		get { return _assistSkill; }
		set { _assistSkill = value; }
	}
	public override int GetId() {
		return 910163;
	}
}
