/*
 * Request naming one friend as the target of a gift, sent as a single long id.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqSendGiftToFriendsMessage : Message {

    /// <summary>
    /// Left unset it stays 0, so the request would name player id 0.
    /// </summary>
    private long _toPlayerId; // 好友id

    public ReqSendGiftToFriendsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteLong(stream, _toPlayerId); // 好友id
    }

    public override void Deserialize(System.IO.Stream stream) {
        _toPlayerId = SerializeUtils.ReadLong(stream); // 好友id
    }

    public long ToPlayerId {
        get {
            return this._toPlayerId;
        }
        set {
            this._toPlayerId = value;
        }
    }

    public override int GetId () {
        return 223209;
    }
}
