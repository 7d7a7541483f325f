using System.IO;

/// <summary>
/// Asks for the reward of one activity box; answered by ResDailyMissionActiveRewardMessage.
/// Id 904140.
/// </summary>
public class ReqDailyMissionActiveRewardMessage : Message
{
    private int _activeId;

    public ReqDailyMissionActiveRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _activeId);
    }

    public override void Deserialize(Stream stream)
    {
        _activeId = SerializeUtils.ReadInt(stream);
    }

    public int ActiveId
    {
        get { return _activeId; }
        set { _activeId = value; }
    }

    public override int GetId()
    {
        return 904140;
    }
}
