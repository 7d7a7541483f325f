/*
 * Request with no body; neither stream method touches the stream, so only its type id is
 * meaningful.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqRefreshNewFriendsMessage : Message {

    public ReqRefreshNewFriendsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
    }

    public override void Deserialize(System.IO.Stream stream) {
    }

    public override int GetId () {
        return 223203;
    }
}
