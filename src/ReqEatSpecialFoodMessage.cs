/*
 * Request with no body: both stream methods leave the stream untouched, so only the value from
 * GetId tells it apart.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqEatSpecialFoodMessage : Message {

    public ReqEatSpecialFoodMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
    }

    public override void Deserialize(System.IO.Stream stream) {
    }

    public override int GetId () {
        return 106204;
    }
}
