/*
 * Wraps one AchievementInfo, which SerializeUtils writes and reads as a bean. The field starts as
 * a new object, so Serialize has a value to write before anything is assigned.
 */
using System.IO;

/// <summary>
/// Pushes one achievement whose progress or state changed. Id 900240.
/// </summary>
public class ResAchievementInfoMessage : Message
{
    private AchievementInfo _achieveInfo = new AchievementInfo();

    public ResAchievementInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _achieveInfo);
    }

    public override void Deserialize(Stream stream)
    {
        // Replaces the object rather than filling it, so a reference taken earlier from
        // AchieveInfo keeps its old contents.
        _achieveInfo = SerializeUtils.ReadBean<AchievementInfo>(stream);
    }

    public AchievementInfo AchieveInfo
    {
        get { return _achieveInfo; }
        set { _achieveInfo = value; }
    }

    public override int GetId()
    {
        return 900240;
    }
}
