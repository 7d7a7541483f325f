/*
 * Reports one change about another player as three fixed fields: a long player id, then an int
 * naming the kind of change, then its int value. The fields are written and read in that order in
 * both directions.
 */
using System.IO;

/// <summary>
/// One attribute (Type, a RelationPlayerInfoChange) of a friend or blacklisted player changed to Value.
/// Id 223180.
/// </summary>
public class ResRelationshipPlayerInfoChangeMessage : Message
{
    private long _playerId;

    private int _type;

    /// <summary>
    /// This is always a plain int whatever Type says, so its meaning can only be read together with
    /// Type.
    /// </summary>
    private int _value;

    public ResRelationshipPlayerInfoChangeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteLong(stream, _playerId);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _value);
    }

    public override void Deserialize(Stream stream)
    {
        _playerId = SerializeUtils.ReadLong(stream);
        // The type must be read before the value, because both are ints and swapping them would go
        // unnoticed.
        _type = SerializeUtils.ReadInt(stream);
        _value = SerializeUtils.ReadInt(stream);
    }

    public long PlayerId
    {
        get { return _playerId; }
        set { _playerId = value; }
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override int GetId()
    {
        return 223180;
    }
}
