/*
 * Response message whose body is the single int Result; Serialize and Deserialize handle just that
 * int, and GetId returns a fixed number for this type.
 */
using System.IO;
using UnityEngine;

public class ResBuyHealthResultMessage : Message
{
    private int _result;

    public ResBuyHealthResultMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._result);
    }

    public override void Deserialize(Stream stream)
    {
        this._result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get
        {
            return this._result;
        }
        set
        {
            this._result = value;
        }
    }

    public override int GetId()
    {
        return 813102;
    }
}
