/*
 * Response message that holds a list of ShopBaseInfo beans, sent as a short count and then each
 * bean, and read back in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResShopBaseInfoMessage : Message {
    private List<ShopBaseInfo> _infos = new List<ShopBaseInfo>();

    public ResShopBaseInfoMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short) this._infos.Count);
        foreach (ShopBaseInfo info in this._infos)
        {
            SerializeUtils.WriteBean(stream, info);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Beans are appended to the current list rather than replacing it; a count of zero or less
        // adds nothing.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._infos.Add(SerializeUtils.ReadBean<ShopBaseInfo>(stream));
        }
    }

    public List<ShopBaseInfo> GetInfos()
    {
        return this._infos;
    }

    public void SetInfos(List<ShopBaseInfo> infos)
    {
        this._infos = infos;
    }

    public override int GetId()
    {
        return 104204;
    }
}
