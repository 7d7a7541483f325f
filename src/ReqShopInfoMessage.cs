/*
 * Request message whose whole body is the int Type, written by Serialize and read back by
 * Deserialize; GetId returns a fixed number for this type.
 */
using System;
using System.IO;
using UnityEngine;

public class ReqShopInfoMessage : Message {
    private int _type;

    public ReqShopInfoMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._type);
    }

    public override void Deserialize(Stream stream)
    {
        this._type = SerializeUtils.ReadInt(stream);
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

    public override int GetId()
    {
        return 104201;
    }
}
