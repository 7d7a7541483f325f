/*
 * Request naming one player and a relationship type, sent as an int followed by a long.
 * Deserialize reads them in the same order, so swapping the two lines in one method but not the
 * other misreads both values.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqApplyAddRelationshipPlayerMessage : Message {

    private int _relationshipType; // 关系类型 Constants中的常量

    private long _playerId; // 玩家Id

    public ReqApplyAddRelationshipPlayerMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _relationshipType); // 关系类型 Constants中的常量
        SerializeUtils.WriteLong(stream, _playerId); // 玩家Id
    }

    public override void Deserialize(System.IO.Stream stream) {
        _relationshipType = SerializeUtils.ReadInt(stream); // 关系类型 Constants中的常量
        _playerId = SerializeUtils.ReadLong(stream); // 玩家Id
    }

    public int RelationshipType {
        get {
            return this._relationshipType;
        }
        set {
            this._relationshipType = value;
        }
    }
    public long PlayerId {
        get {
            return this._playerId;
        }
        set {
            this._playerId = value;
        }
    }

    /// <summary>
    /// Returns a constant, so every instance of this request reports the same id.
    /// </summary>
    public override int GetId () {
        return 223204;
    }
}
