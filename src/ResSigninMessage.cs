/*
 * Response message with two ints, Msg then Type, written and read in that order; GetId returns a
 * fixed number for this type.
 */
using System;
using System.IO;
using UnityEngine;

public class ResSigninMessage : Message {
    private int _msg;
    private int _type;

    public ResSigninMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._msg);
        SerializeUtils.WriteInt(stream, this._type);
    }

    /// <summary>
    /// Msg is read before Type to match Serialize; reversing the order on either side would swap
    /// the values.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
        this._msg = SerializeUtils.ReadInt(stream);
        this._type = SerializeUtils.ReadInt(stream);
    }

    public int Msg
    {
        get
        {
            return this._msg;
        }
        set
        {
            this._msg = value;
        }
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
        return 305101;
    }
}
