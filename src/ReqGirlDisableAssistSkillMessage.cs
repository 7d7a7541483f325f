/*
 * Sends one assist skill id as an int. Its body has the same one-int layout as
 * ReqGirlEnableAssistSkillMessage, and only GetId differs between the two.
 */
using System.IO;

/// <summary>
/// Turns the assist skill AssistSkill off. Id 910161.
/// </summary>
public class ReqGirlDisableAssistSkillMessage : Message {
	private int _assistSkill;

	public ReqGirlDisableAssistSkillMessage() {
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
		return 910161;
	}
}
