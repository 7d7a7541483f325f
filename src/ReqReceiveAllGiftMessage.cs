/*
 * Request with no body; the stream methods read and write nothing, and the type id alone carries
 * the meaning.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqReceiveAllGiftMessage : Message {

    public ReqReceiveAllGiftMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
    }

    public override void Deserialize(System.IO.Stream stream) {
    }

    public override int GetId () {
        return 223212;
    }
}
