/*
 * Response message with three ints, charId, porId and state, which Serialize and Deserialize
 * handle in that same order; GetId returns a fixed number for this type.
 */
using System.IO;
using UnityEngine;

public class ResRoleSchemaPortraitSwitchMessage : Message {
    private int _charId;
    private int _porId;
    private int _state;

    public ResRoleSchemaPortraitSwitchMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._charId);
        SerializeUtils.WriteInt(stream, this._porId);
        SerializeUtils.WriteInt(stream, this._state);
    }

    /// <summary>
    /// The three reads follow the write order exactly. For example, a stream of 5, 2, 1 gives
    /// charId 5, porId 2 and state 1.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
        this._charId = SerializeUtils.ReadInt(stream);
        this._porId = SerializeUtils.ReadInt(stream);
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

    public int porId
    {
        get
        {
            return this._porId;
        }
        set
        {
            this._porId = value;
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
        return 831204;
    }
}
