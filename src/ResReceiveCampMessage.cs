/*
 * Uses the same layout as the extended variant but with CampInfo beans: a short count, then each
 * bean, read back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Pushes new or changed camp activities. Id 903281.
/// </summary>
public class ResReceiveCampMessage : Message
{
    private List<CampInfo> _infoList = new List<CampInfo>();

    public ResReceiveCampMessage() { }

    public override void Serialize(Stream stream)
    {
        // A count of zero sends only the count and gives the reader an empty list.
        SerializeUtils.WriteShort(stream, (short)_infoList.Count);
        for (int i = 0; i < _infoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _infoList = new List<CampInfo>();
        short infoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infoListCount; i++)
        {
            _infoList.Add(SerializeUtils.ReadBean<CampInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the message's own list, so edits reach the next Serialize.
    /// </summary>
    public List<CampInfo> GetInfoList()
    {
        return _infoList;
    }

    public override int GetId()
    {
        return 903281;
    }
}
