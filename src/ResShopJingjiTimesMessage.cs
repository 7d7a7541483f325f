/*
 * Response message whose body is the single int Times, written by Serialize and read by
 * Deserialize; GetId returns a fixed number for this type.
 */
using System.IO;
using UnityEngine;

public class ResShopJingjiTimesMessage : Message {
    private int _times;

    public ResShopJingjiTimesMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._times);
    }

    public override void Deserialize(Stream stream)
    {
        this._times = SerializeUtils.ReadInt(stream);
    }

    public int Times
    {
        get
        {
            return this._times;
        }
        set
        {
            this._times = value;
        }
    }

    public override int GetId()
    {
        return 104104;
    }
}
