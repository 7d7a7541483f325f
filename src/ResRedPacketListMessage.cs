/*
 * Carries a list of RedPacketInfo beans over a stream as a short count followed by each bean in
 * list order. Deserialize reads the count first and then that many beans, building a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every red packet on offer. Id 942283.
/// </summary>
public class ResRedPacketListMessage : Message
{
    private List<RedPacketInfo> _allRedPacketList = new List<RedPacketInfo>();

    public ResRedPacketListMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is cast to short, so the list must hold at most 32767 entries for the reader
        // to get them all back.
        SerializeUtils.WriteShort(stream, (short)_allRedPacketList.Count);
        for (int i = 0; i < _allRedPacketList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _allRedPacketList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // The old list is replaced rather than cleared, so a reference taken earlier from
        // GetAllRedPacketList keeps the previous contents.
        _allRedPacketList = new List<RedPacketInfo>();
        short allRedPacketListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < allRedPacketListCount; i++)
        {
            _allRedPacketList.Add(SerializeUtils.ReadBean<RedPacketInfo>(stream));
        }
    }

    public List<RedPacketInfo> GetAllRedPacketList()
    {
        return _allRedPacketList;
    }

    public override int GetId()
    {
        return 942283;
    }
}
