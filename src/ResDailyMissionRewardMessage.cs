/*
 * Writes two ints, result then mission id, and reads them in that order, so the mission id arrives
 * whatever the result.
 */
using System.IO;

/// <summary>
/// Reply to ReqDailyMissionRewardMessage: Result is an ErrorCode, then the mission id. Id 904244.
/// </summary>
public class ResDailyMissionRewardMessage : Message
{
    private int _result;

    private int _missionId;

    public ResDailyMissionRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _missionId);
    }

    public override void Deserialize(Stream stream)
    {
        // Reading the id before the result, or changing the order in only one of the two methods,
        // would swap the values between Result and MissionId.
        _result = SerializeUtils.ReadInt(stream);
        _missionId = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int MissionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    public override int GetId()
    {
        return 904244;
    }
}
