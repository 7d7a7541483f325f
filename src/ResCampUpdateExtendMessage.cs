/*
 * Sends progress changes as a short count followed by each CampUpdateTriggerExtend bean.
 * Deserialize mirrors this, reading the count and then that many beans into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Progress changes of extended camp activities. Id 903245.
/// </summary>
public class ResCampUpdateExtendMessage : Message
{
    private List<CampUpdateTriggerExtend> _infoList = new List<CampUpdateTriggerExtend>();

    public ResCampUpdateExtendMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_infoList.Count);
        for (int i = 0; i < _infoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // The list is replaced rather than cleared, so a list handed out earlier by GetInfoList
        // keeps its old entries.
        _infoList = new List<CampUpdateTriggerExtend>();
        short infoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infoListCount; i++)
        {
            _infoList.Add(SerializeUtils.ReadBean<CampUpdateTriggerExtend>(stream));
        }
    }

    public List<CampUpdateTriggerExtend> GetInfoList()
    {
        return _infoList;
    }

    public override int GetId()
    {
        return 903245;
    }
}
