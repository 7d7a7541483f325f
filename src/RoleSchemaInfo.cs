/*
 * Serializable bean that holds five ints and one byte, with a property for each. Serialize and
 * Deserialize walk the fields in declaration order: charId, curPorId, isActive, curContactRatio,
 * dailyContactTimes, trainCountDown. ResRoleSchemaListMessage reads a list of these beans.
 */
using System.IO;

public class RoleSchemaInfo : IMessageSerialize {
    private int _charId;
    private int _curPorId;
    /// <summary>
    /// This is a byte, not a bool, both in memory and on the wire, where it goes through WriteByte
    /// and ReadByte.
    /// </summary>
    private byte _isActive;
    private int _curContactRatio;
    private int _dailyContactTimes;
    private int _trainCountDown;

    public RoleSchemaInfo()
    {
    }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, this._charId);
        SerializeUtils.WriteInt(stream, this._curPorId);
        // isActive sits between the two leading ints and the three trailing ones, so this
        // byte-sized write must line up with the byte-sized read in Deserialize.
        SerializeUtils.WriteByte(stream, this._isActive);
        SerializeUtils.WriteInt(stream, this._curContactRatio);
        SerializeUtils.WriteInt(stream, this._dailyContactTimes);
        SerializeUtils.WriteInt(stream, this._trainCountDown);
    }

    public void Deserialize(Stream stream)
    {
        // For example, charId 7, curPorId 3, isActive 1 and then three ints come back into the
        // same six fields in the same order.
        this._charId = SerializeUtils.ReadInt(stream);
        this._curPorId = SerializeUtils.ReadInt(stream);
        this._isActive = SerializeUtils.ReadByte(stream);
        this._curContactRatio = SerializeUtils.ReadInt(stream);
        this._dailyContactTimes = SerializeUtils.ReadInt(stream);
        this._trainCountDown = SerializeUtils.ReadInt(stream);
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

    public int curPorId
    {
        get
        {
            return this._curPorId;
        }
        set
        {
            this._curPorId = value;
        }
    }

    public byte isActive
    {
        get
        {
            return this._isActive;
        }
        set
        {
            this._isActive = value;
        }
    }

    public int curContactRatio
    {
        get
        {
            return this._curContactRatio;
        }
        set
        {
            this._curContactRatio = value;
        }
    }

    public int dailyContactTimes
    {
        get
        {
            return this._dailyContactTimes;
        }
        set
        {
            this._dailyContactTimes = value;
        }
    }

    public int trainCountDown
    {
        get
        {
            return this._trainCountDown;
        }
        set
        {
            this._trainCountDown = value;
        }
    }
}
