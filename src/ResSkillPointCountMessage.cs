/*
 * Carries one int count, written and read as a single int.
 */
using System.IO;

/// <summary>
/// The player's soul ability skill points.
/// </summary>
public class ResSkillPointCountMessage : Message {

    /// <summary>
    /// Defaults to 0 until filled; nothing here stops it from going negative.
    /// </summary>
    private int _skillPoint;

    public ResSkillPointCountMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _skillPoint);
    }

    public override void Deserialize(Stream stream) {
        _skillPoint = SerializeUtils.ReadInt(stream);
    }

    public int SkillPoint {
        get {
            return this._skillPoint;
        }
        set {
            this._skillPoint = value;
        }
    }

    public override int GetId () {
        return 962200;
    }
}
