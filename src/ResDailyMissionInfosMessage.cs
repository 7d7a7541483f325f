/*
 * Sends the missions as a short count and that many DailyMissionInfo beans, then the activity
 * value as an int, then a short count and that many DailyActiveInfo beans. The activity value sits
 * between two variable-length lists. The reader therefore finds it only after consuming every
 * mission bean, and finds the second count only after that int.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// All daily missions, the activity value and the activity boxes. Id 904243.
/// </summary>
public class ResDailyMissionInfosMessage : Message
{
    private List<DailyMissionInfo> _missionInfos = new List<DailyMissionInfo>();

    private int _activeValue;

    private List<DailyActiveInfo> _activeInfos = new List<DailyActiveInfo>();

    public ResDailyMissionInfosMessage() { }

    public override void Serialize(Stream stream)
    {
        // Both counts are shorts, so each list must stay at or under 32767 entries.
        SerializeUtils.WriteShort(stream, (short)_missionInfos.Count);
        for (int i = 0; i < _missionInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _missionInfos[i]);
        }
        SerializeUtils.WriteInt(stream, _activeValue);
        SerializeUtils.WriteShort(stream, (short)_activeInfos.Count);
        for (int i = 0; i < _activeInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _activeInfos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Both lists are rebuilt on read, so lists taken earlier from GetMissionInfos or
        // GetActiveInfos keep their old contents. A count of zero or less yields an empty list.
        _missionInfos = new List<DailyMissionInfo>();
        short missionInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < missionInfosCount; i++)
        {
            _missionInfos.Add(SerializeUtils.ReadBean<DailyMissionInfo>(stream));
        }
        _activeValue = SerializeUtils.ReadInt(stream);
        _activeInfos = new List<DailyActiveInfo>();
        short activeInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < activeInfosCount; i++)
        {
            _activeInfos.Add(SerializeUtils.ReadBean<DailyActiveInfo>(stream));
        }
    }

    public List<DailyMissionInfo> GetMissionInfos()
    {
        return _missionInfos;
    }

    public int ActiveValue
    {
        get { return _activeValue; }
        set { _activeValue = value; }
    }

    public List<DailyActiveInfo> GetActiveInfos()
    {
        return _activeInfos;
    }

    public override int GetId()
    {
        return 904243;
    }
}
