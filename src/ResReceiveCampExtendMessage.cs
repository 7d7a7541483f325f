/*
 * Sends CampInfoExtend entries as a short count followed by one bean each, and reads them back
 * into a new list in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Pushes new or changed special camp activities. Id 903280.
/// </summary>
public class ResReceiveCampExtendMessage : Message
{
    private List<CampInfoExtend> _infoList = new List<CampInfoExtend>();

    public ResReceiveCampExtendMessage() { }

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
        // A fresh list on each read means the message holds only the entries of the latest
        // message.
        _infoList = new List<CampInfoExtend>();
        short infoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infoListCount; i++)
        {
            _infoList.Add(SerializeUtils.ReadBean<CampInfoExtend>(stream));
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<CampInfoExtend> GetInfoList()
    {
        return _infoList;
    }

    public override int GetId()
    {
        return 903280;
    }
}
