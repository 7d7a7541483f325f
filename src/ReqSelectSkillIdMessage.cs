/*
 * Sends one skill id as a single int, the whole body of the message, and Deserialize reads it back
 * the same way.
 */
using System.IO;

/// <summary>
/// Selects one soul skeleton skill.
/// </summary>
public class ReqSelectSkillIdMessage : Message {

    private int _skillId;

    public ReqSelectSkillIdMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _skillId);
    }

    public override void Deserialize(Stream stream) {
        _skillId = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// No range check is made here; any int is sent as given.
    /// </summary>
    public int SkillId {
        get {
            return this._skillId;
        }
        set {
            this._skillId = value;
        }
    }

    public override int GetId () {
        return 962106;
    }
}
