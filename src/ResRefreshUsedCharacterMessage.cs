/*
 * Response with no body; both stream methods leave the stream untouched, so only its type id
 * carries meaning.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ResRefreshUsedCharacterMessage : Message {

    public ResRefreshUsedCharacterMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
    }

    public override void Deserialize(System.IO.Stream stream) {
    }

    public override int GetId () {
        return 830208;
    }
}
