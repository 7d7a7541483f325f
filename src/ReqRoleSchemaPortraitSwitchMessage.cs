/*
 * Request message that carries charId and porId as two ints. Serialize and Deserialize use the
 * same order, and GetId returns a fixed number for this type.
 */
using System.IO;
using UnityEngine;

public class ReqRoleSchemaPortraitSwitchMessage : Message {
    private int _charId;
    private int _porId;

    public ReqRoleSchemaPortraitSwitchMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._charId);
        SerializeUtils.WriteInt(stream, this._porId);
    }

    /// <summary>
    /// Reads charId before porId, matching Serialize; reversing the order on either side would swap
    /// the two values.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
        this._charId = SerializeUtils.ReadInt(stream);
        this._porId = SerializeUtils.ReadInt(stream);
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

    public override int GetId()
    {
        return 831102;
    }
}
