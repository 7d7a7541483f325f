/*
 * Request replying to one player, sent as an int result followed by a long player id and read back
 * in the same order.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqReplyRelationshipMessage : Message {

    /// <summary>
    /// Left unset it is 0, the agree code, so a caller that forgets to set Result sends an
    /// acceptance.
    /// </summary>
    private int _result; // 回复结果 0同意 1拒绝

    private long _fromPlayerId; // 玩家Id

    public ReqReplyRelationshipMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _result); // 回复结果 0同意 1拒绝
        SerializeUtils.WriteLong(stream, _fromPlayerId); // 玩家Id
    }

    public override void Deserialize(System.IO.Stream stream) {
        _result = SerializeUtils.ReadInt(stream); // 回复结果 0同意 1拒绝
        _fromPlayerId = SerializeUtils.ReadLong(stream); // 玩家Id
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }
    public long FromPlayerId {
        get {
            return this._fromPlayerId;
        }
        set {
            this._fromPlayerId = value;
        }
    }

    /// <summary>
    /// Constant type id returned by every instance.
    /// </summary>
    public override int GetId () {
        return 223206;
    }
}
