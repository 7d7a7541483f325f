/*
 * Request message with two ints, Type then Index, written and read in that order; GetId returns a
 * fixed number for this type.
 */
using System;
using System.IO;
using UnityEngine;

public class ReqShopBuyMessage : Message {
    private int _type;
    private int _index;

    public ReqShopBuyMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._type);
        SerializeUtils.WriteInt(stream, this._index);
    }

    /// <summary>
    /// The order must match Serialize, with Type first and Index second; otherwise the two values
    /// arrive swapped.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
        this._type = SerializeUtils.ReadInt(stream);
        this._index = SerializeUtils.ReadInt(stream);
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

    public int Index
    {
        get
        {
            return this._index;
        }
        set
        {
            this._index = value;
        }
    }

    public override int GetId()
    {
        return 104202;
    }
}
