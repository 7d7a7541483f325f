using System.IO;

/// <summary>
/// Asks for the reward of one daily mission; answered by ResDailyMissionRewardMessage. Id 904141.
/// </summary>
public class ReqDailyMissionRewardMessage : Message
{
    private int _missionId;

    public ReqDailyMissionRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _missionId);
    }

    public override void Deserialize(Stream stream)
    {
        _missionId = SerializeUtils.ReadInt(stream);
    }

    public int MissionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    public override int GetId()
    {
        return 904141;
    }
}
