/*
 * Request naming the friend whose gift is being collected, sent as a single long id.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqReceiveGiftMessage : Message {

    /// <summary>
    /// Defaults to 0, so a message sent without setting it carries id 0.
    /// </summary>
    private long _fromPlayerId; // 好友id

    public ReqReceiveGiftMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteLong(stream, _fromPlayerId); // 好友id
    }

    public override void Deserialize(System.IO.Stream stream) {
        _fromPlayerId = SerializeUtils.ReadLong(stream); // 好友id
    }

    public long FromPlayerId {
        get {
            return this._fromPlayerId;
        }
        set {
            this._fromPlayerId = value;
        }
    }

    public override int GetId () {
        return 223211;
    }
}
