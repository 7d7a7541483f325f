/*
 * Request message whose only body is the int charId, written by Serialize and read back by
 * Deserialize; GetId returns a fixed number for this message type.
 */
using System.IO;
using UnityEngine;

public class ReqRoleSchemaTrainMessage : Message {
    private int _charId;

    public ReqRoleSchemaTrainMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._charId);
    }

    public override void Deserialize(Stream stream)
    {
        this._charId = SerializeUtils.ReadInt(stream);
    }

    public int charId
    {
        get
        {
            return this._charId;
        }
        set
        {
            this._charId = value;
        }
    }

    public override int GetId()
    {
        return 831101;
    }
}
