/*
 * Response message that pairs an int SystemType with a list of ItemInfo rewards. Serialize writes
 * SystemType, then a short count, then each bean, and Deserialize reads them in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResRewardResultMessage : Message {
    private int _systemType;
    private List<ItemInfo> _rewardInfo = new List<ItemInfo>();

    public ResRewardResultMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._systemType);
        SerializeUtils.WriteShort(stream, (short) this._rewardInfo.Count);
        foreach (ItemInfo info in this._rewardInfo)
        {
            SerializeUtils.WriteBean(stream, info);
        }
    }

    public override void Deserialize(Stream stream)
    {
        this._systemType = SerializeUtils.ReadInt(stream);
        // Rewards are appended to the held list, so a reused instance keeps its earlier rewards.
        // With a count of 3, the loop reads three beans after SystemType.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._rewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public int SystemType
    {
        get
        {
            return this._systemType;
        }
        set
        {
            this._systemType = value;
        }
    }

    public List<ItemInfo> GetRewardInfo()
    {
        return this._rewardInfo;
    }

    /// <summary>
    /// Keeps a reference to the given list; a null list would make Serialize throw when it reads
    /// Count.
    /// </summary>
    public void SetRewardInfo(List<ItemInfo> rewardInfo)
    {
        this._rewardInfo = rewardInfo;
    }

    public override int GetId()
    {
        return 205101;
    }
}
