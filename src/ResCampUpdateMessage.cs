/*
 * Uses the same count-then-beans layout for CampUpdateTrigger. GetInfoList exposes the live list,
 * so entries added to it before Serialize are what gets sent.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Progress changes of camp activities. Id 903244.
/// </summary>
public class ResCampUpdateMessage : Message
{
    private List<CampUpdateTrigger> _infoList = new List<CampUpdateTrigger>();

    public ResCampUpdateMessage() { }

    public override void Serialize(Stream stream)
    {
        // With an empty list only the zero count is written, and the reader's loop then runs no
        // times, so a sender needs no special case.
        SerializeUtils.WriteShort(stream, (short)_infoList.Count);
        for (int i = 0; i < _infoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _infoList = new List<CampUpdateTrigger>();
        short infoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infoListCount; i++)
        {
            _infoList.Add(SerializeUtils.ReadBean<CampUpdateTrigger>(stream));
        }
    }

    public List<CampUpdateTrigger> GetInfoList()
    {
        return _infoList;
    }

    public override int GetId()
    {
        return 903244;
    }
}
