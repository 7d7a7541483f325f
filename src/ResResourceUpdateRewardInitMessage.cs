/*
 * Response message that holds an int State and a list of ItemInfo beans. On the wire State comes
 * first, then a short item count, then each bean, and Deserialize reads them back in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResResourceUpdateRewardInitMessage : Message {
    private int _state;
    private List<ItemInfo> _rewardList = new List<ItemInfo>();

    public ResResourceUpdateRewardInitMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._state);
        SerializeUtils.WriteShort(stream, (short) this._rewardList.Count);
        foreach (ItemInfo info in this._rewardList)
        {
            SerializeUtils.WriteBean(stream, info);
        }
    }

    public override void Deserialize(Stream stream)
    {
        this._state = SerializeUtils.ReadInt(stream);
        // Items are appended to the held list rather than replacing it, so a reused instance keeps
        // its old entries. For example, State followed by a count of 2 adds two ItemInfo beans.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._rewardList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public int State
    {
        get
        {
            return this._state;
        }
        set
        {
            this._state = value;
        }
    }

    public List<ItemInfo> GetRewardList()
    {
        return this._rewardList;
    }

    public void SetRewardList(List<ItemInfo> rewardList)
    {
        this._rewardList = rewardList;
    }

    public override int GetId()
    {
        return 803104;
    }
}
