/*
 * Sends one DailyMissionInfo bean as its only content, and Deserialize replaces the field with the
 * bean read from the stream.
 */
using System.IO;

/// <summary>
/// One daily mission whose progress changed. Id 904242.
/// </summary>
public class ResDailyMissionInfoMessage : Message
{
    /// <summary>
    /// Starts as an empty bean so a message built without setting MissionInfo still has one to
    /// write.
    /// </summary>
    private DailyMissionInfo _missionInfo = new DailyMissionInfo();

    public ResDailyMissionInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _missionInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _missionInfo = SerializeUtils.ReadBean<DailyMissionInfo>(stream);
    }

    public DailyMissionInfo MissionInfo
    {
        get { return _missionInfo; }
        set { _missionInfo = value; }
    }

    public override int GetId()
    {
        return 904242;
    }
}
