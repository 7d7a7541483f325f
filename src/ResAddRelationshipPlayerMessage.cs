/*
 * Carries a result code, a relationship type and one RelationshipPlayer bean, in that order.
 * Deserialize reads the two ints before the bean, matching Serialize, so the bean's bytes start
 * right after the second int.
 */
using System.IO;

/// <summary>
/// A player added to a relationship list: Result 0 is success, then the list type and the player.
/// Id 223140.
/// </summary>
public class ResAddRelationshipPlayerMessage : Message
{
    private int _result;

    private int _relationshipType;

    /// <summary>
    /// Starts as a new object, so Serialize always has a player to write even when only Result and
    /// RelationshipType were set.
    /// </summary>
    private RelationshipPlayer _player = new RelationshipPlayer();

    public ResAddRelationshipPlayerMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _relationshipType);
        // The player is written even when Result is not the success value, so the reader always
        // consumes the bean.
        SerializeUtils.WriteBean(stream, _player);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _relationshipType = SerializeUtils.ReadInt(stream);
        // Replaces _player with a new bean, so a reference taken earlier from Player keeps its old
        // contents.
        _player = SerializeUtils.ReadBean<RelationshipPlayer>(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int RelationshipType
    {
        get { return _relationshipType; }
        set { _relationshipType = value; }
    }

    public RelationshipPlayer Player
    {
        get { return _player; }
        set { _player = value; }
    }

    public override int GetId()
    {
        return 223140;
    }
}
