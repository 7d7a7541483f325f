/*
 * Request with no body; only its type id carries meaning, since both stream methods leave the
 * stream untouched.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqSendGiftToAllFriendsMessage : Message {

    public ReqSendGiftToAllFriendsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
    }

    public override void Deserialize(System.IO.Stream stream) {
    }

    public override int GetId () {
        return 223210;
    }
}
