/*
 * Sends the on-sale list as a short count followed by that many RechargeBaseInfo beans.
 * Deserialize reads the count and then that many beans into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The commodities on sale. Id 912244.
/// </summary>
public class ResCommodityOnSellMessage : Message
{
    private List<RechargeBaseInfo> _onsellList = new List<RechargeBaseInfo>();

    public ResCommodityOnSellMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_onsellList.Count);
        for (int i = 0; i < _onsellList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _onsellList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A count of zero or less leaves the new list empty, and a list taken earlier from
        // GetOnsellList keeps its old entries.
        _onsellList = new List<RechargeBaseInfo>();
        short onsellListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < onsellListCount; i++)
        {
            _onsellList.Add(SerializeUtils.ReadBean<RechargeBaseInfo>(stream));
        }
    }

    public List<RechargeBaseInfo> GetOnsellList()
    {
        return _onsellList;
    }

    public override int GetId()
    {
        return 912244;
    }
}
