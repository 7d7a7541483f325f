/*
 * Wraps one AssistSkillInfo bean, written and read as a single bean.
 */
using System.IO;

/// <summary>
/// The enabled assist skills.
/// </summary>
public class ResSkillAssistSkillMessage : Message {

    /// <summary>
    /// Starts as a new bean so Info is not null before any read; Deserialize assigns a fresh
    /// instance.
    /// </summary>
    private AssistSkillInfo _info = new AssistSkillInfo();

    public ResSkillAssistSkillMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _info);
    }

    public override void Deserialize(Stream stream) {
        _info = SerializeUtils.ReadBean<AssistSkillInfo>(stream);
    }

    public AssistSkillInfo Info {
        get {
            return this._info;
        }
        set {
            this._info = value;
        }
    }

    public override int GetId () {
        return 969206;
    }
}
