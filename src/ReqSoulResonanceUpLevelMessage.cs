/*
 * Sends one skill id as a single int, the whole body of the message, and Deserialize reads it back
 * the same way.
 */
using System.IO;

/// <summary>
/// Levels up one soul resonance skill; answered by ResSoulResonanceUpLevelMessage.
/// </summary>
public class ReqSoulResonanceUpLevelMessage : Message {

    private int _skillId;

    public ReqSoulResonanceUpLevelMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _skillId);
    }

    public override void Deserialize(Stream stream) {
        _skillId = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// One skill per message; raising several takes several messages.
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
        return 962103;
    }
}
