/*
 * Two ints, the cooldown first and the point count second, written and read in that order.
 */
using System.IO;

/// <summary>
/// The player's skill points and the seconds until the next one recovers. Id 917285.
/// </summary>
public class ResPlayerSkillPointRecoverMessage : Message
{
    /// <summary>
    /// Stored as received; nothing here counts it down, so it is only as fresh as the last message.
    /// </summary>
    private int _cdTime;

    private int _skillPoint;

    public ResPlayerSkillPointRecoverMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _cdTime);
        SerializeUtils.WriteInt(stream, _skillPoint);
    }

    public override void Deserialize(Stream stream)
    {
        _cdTime = SerializeUtils.ReadInt(stream);
        // Reading the points second matches Serialize; reversing either side swaps the two values.
        _skillPoint = SerializeUtils.ReadInt(stream);
    }

    public int CdTime
    {
        get { return _cdTime; }
        set { _cdTime = value; }
    }

    public int SkillPoint
    {
        get { return _skillPoint; }
        set { _skillPoint = value; }
    }

    public override int GetId()
    {
        return 917285;
    }
}
