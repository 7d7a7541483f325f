/*
 * Response message that describes a shop: an int Type, a list of ShopItemInfo beans and three int
 * counters. The wire order differs from the field order, so Serialize and Deserialize both go
 * Type, short item count, each bean, then NextRefreshTime, FreeRefreshTimes and VipRefreshTimes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResShopInfoMessage : Message {
    private int _type;
    private int _nextRefreshTime;
    private int _freeRefreshTimes;
    private int _vipRefreshTimes;
    private List<ShopItemInfo> _info = new List<ShopItemInfo>();

    public ResShopInfoMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._type);
        SerializeUtils.WriteShort(stream, (short) this._info.Count);
        for (int i = 0; i < this._info.Count; i++)
        {
            SerializeUtils.WriteBean(stream, this._info[i]);
        }
        // On the wire these three ints follow the item list, not Type, so they must stay after the
        // loop both here and in Deserialize.
        SerializeUtils.WriteInt(stream, this._nextRefreshTime);
        SerializeUtils.WriteInt(stream, this._freeRefreshTimes);
        SerializeUtils.WriteInt(stream, this._vipRefreshTimes);
    }

    public override void Deserialize(Stream stream)
    {
        this._type = SerializeUtils.ReadInt(stream);
        // A new list replaces the held one before reading, so a reused instance shows only the
        // items just read.
        this._info = new List<ShopItemInfo>();
        // For example, a stream of Type, a count of 2, two beans and three ints fills two items
        // and then the three counters. A count of zero or less skips straight to the counters.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._info.Add(SerializeUtils.ReadBean<ShopItemInfo>(stream));
        }
        this._nextRefreshTime = SerializeUtils.ReadInt(stream);
        this._freeRefreshTimes = SerializeUtils.ReadInt(stream);
        this._vipRefreshTimes = SerializeUtils.ReadInt(stream);
    }

    public int Type
    {
        get
        {
            return this._type;
        }
        set
        {
            this._type = value;
        }
    }

    public List<ShopItemInfo> GetInfo()
    {
        return this._info;
    }

    public void SetInfo(List<ShopItemInfo> info)
    {
        this._info = info;
    }

    public int NextRefreshTime
    {
        get
        {
            return this._nextRefreshTime;
        }
        set
        {
            this._nextRefreshTime = value;
        }
    }

    public int FreeRefreshTimes
    {
        get
        {
            return this._freeRefreshTimes;
        }
        set
        {
            this._freeRefreshTimes = value;
        }
    }

    public int VipRefreshTimes
    {
        get
        {
            return this._vipRefreshTimes;
        }
        set
        {
            this._vipRefreshTimes = value;
        }
    }

    public override int GetId()
    {
        return 104101;
    }
}
