/*
 * Carries a list of DailyMissionInfo as a short count and then one bean per mission. Serialize and
 * Deserialize walk the list in the same order, so index i on the sender is index i on the
 * receiver.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Daily missions that became active. Id 904240.
/// </summary>
public class ResActiveDailyMissionMessage : Message
{
    private List<DailyMissionInfo> _missionInfos = new List<DailyMissionInfo>();

    public ResActiveDailyMissionMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_missionInfos.Count);
        for (int i = 0; i < _missionInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _missionInfos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Deserialize starts from a new list, so a list returned earlier by GetMissionInfos is
        // left unchanged.
        _missionInfos = new List<DailyMissionInfo>();
        // A negative count makes the loop below run zero times, leaving the list empty.
        short missionInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < missionInfosCount; i++)
        {
            _missionInfos.Add(SerializeUtils.ReadBean<DailyMissionInfo>(stream));
        }
    }

    public List<DailyMissionInfo> GetMissionInfos()
    {
        return _missionInfos;
    }

    public override int GetId()
    {
        return 904240;
    }
}
