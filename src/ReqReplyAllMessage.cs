/*
 * Request carrying a single int reply code and no player id, unlike ReqReplyRelationshipMessage,
 * which adds one.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqReplyAllMessage : Message {

    /// <summary>
    /// Defaults to 0, which its note lists as agree, so an unset result is sent as acceptance.
    /// </summary>
    private int _result; // 回复结果 0同意 1拒绝

    public ReqReplyAllMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _result); // 回复结果 0同意 1拒绝
    }

    public override void Deserialize(System.IO.Stream stream) {
        _result = SerializeUtils.ReadInt(stream); // 回复结果 0同意 1拒绝
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public override int GetId () {
        return 223207;
    }
}
