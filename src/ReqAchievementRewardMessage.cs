using System.IO;

/// <summary>
/// Asks for the reward of one finished achievement; answered by ResAchievementRewardMessage.
/// Id 900140.
/// </summary>
public class ReqAchievementRewardMessage : Message
{
    private int _achieveId;

    public ReqAchievementRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _achieveId);
    }

    public override void Deserialize(Stream stream)
    {
        _achieveId = SerializeUtils.ReadInt(stream);
    }

    public int AchieveId
    {
        get { return _achieveId; }
        set { _achieveId = value; }
    }

    public override int GetId()
    {
        return 900140;
    }
}
