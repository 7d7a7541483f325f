/*
 * Response message with two ints, charId then state, written and read in that order; GetId returns
 * a fixed number for this type.
 */
using System.IO;
using UnityEngine;

public class ResRoleSchemaTrainMessage : Message {
    private int _charId;
    private int _state;

    public ResRoleSchemaTrainMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._charId);
        SerializeUtils.WriteInt(stream, this._state);
    }

    /// <summary>
    /// The field order must match Serialize, with charId first and state second; otherwise the two
    /// values swap.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
        this._charId = SerializeUtils.ReadInt(stream);
        this._state = SerializeUtils.ReadInt(stream);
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

    public int state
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

    public override int GetId()
    {
        return 831201;
    }
}
