/*
 * Holds a list of ItemInfo beans. Serialize writes a short count followed by each bean, and
 * Deserialize reads them back in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class MopReward : IMessageSerialize {
    private List<ItemInfo> _rewardInfo = new List<ItemInfo>();

    public MopReward()
    {
    }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short) this._rewardInfo.Count);
        foreach (ItemInfo info in this._rewardInfo)
        {
            SerializeUtils.WriteBean(stream, info);
        }
    }

    public void Deserialize(Stream stream)
    {
        // The items read here are appended to the held list, which may be a list passed to
        // SetRewardInfo. A count of zero or less adds none.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._rewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public List<ItemInfo> GetRewardInfo()
    {
        return this._rewardInfo;
    }

    public void SetRewardInfo(List<ItemInfo> rewardInfo)
    {
        this._rewardInfo = rewardInfo;
    }
}
