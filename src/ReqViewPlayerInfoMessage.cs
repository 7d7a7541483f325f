/*
 * Request asking about one player, identified by a single long id and sent with nothing else.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqViewPlayerInfoMessage : Message {

    private long _playerId; // 玩家id

    public ReqViewPlayerInfoMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteLong(stream, _playerId); // 玩家id
    }

    public override void Deserialize(System.IO.Stream stream) {
        _playerId = SerializeUtils.ReadLong(stream); // 玩家id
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
    /// Constant type id returned by every instance.
    /// </summary>
    public override int GetId () {
        return 223201;
    }
}
