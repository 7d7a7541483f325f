/*
 * Response message that carries a SigninInfo bean followed by an int TimezoneOffset. Serialize
 * writes the bean first and Deserialize reads it first, so the two orders must stay matched.
 */
using System.IO;
using UnityEngine;

public class ResSigninInfoMessage : Message {
    private SigninInfo _signInfo;
    private int _timezoneOffset;

    public ResSigninInfoMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, this._signInfo);
        SerializeUtils.WriteInt(stream, this._timezoneOffset);
    }

    public override void Deserialize(Stream stream)
    {
        // Replaces the held bean with the one ReadBean returns; the int that follows is read only
        // after the whole bean has been consumed.
        this._signInfo = SerializeUtils.ReadBean<SigninInfo>(stream);
        this._timezoneOffset = SerializeUtils.ReadInt(stream);
    }

    public SigninInfo SignInfo
    {
        get
        {
            return this._signInfo;
        }
        set
        {
            this._signInfo = value;
        }
    }

    public int TimezoneOffset
    {
        get
        {
            return this._timezoneOffset;
        }
        set
        {
            this._timezoneOffset = value;
        }
    }

    public override int GetId()
    {
        return 305300;
    }
}
