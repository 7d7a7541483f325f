/*
 * Sends the rank entries of every type in one flat list, as a short count followed by one
 * RechargeRankBean each; nothing in the layout groups them by type.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqRechargeRankListMessage: the rank entries of every rank type. Id 912283.
/// </summary>
public class ResRechargeRankListMessage : Message
{
    private List<RechargeRankBean> _rankInfo = new List<RechargeRankBean>();

    public ResRechargeRankListMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count goes first so the reader knows how many beans follow.
        SerializeUtils.WriteShort(stream, (short)_rankInfo.Count);
        for (int i = 0; i < _rankInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rankInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A new list on each read replaces earlier entries rather than merging with them.
        _rankInfo = new List<RechargeRankBean>();
        short rankInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rankInfoCount; i++)
        {
            _rankInfo.Add(SerializeUtils.ReadBean<RechargeRankBean>(stream));
        }
    }

    public List<RechargeRankBean> GetRankInfo()
    {
        return _rankInfo;
    }

    public override int GetId()
    {
        return 912283;
    }
}
