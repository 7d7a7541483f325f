/*
 * Request carrying a single food id, serialized as one int; Serialize and Deserialize mirror each
 * other exactly.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqCookFoodMessage : Message {

    private int _foodId; // 美食ID

    public ReqCookFoodMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _foodId); // 美食ID
    }

    public override void Deserialize(System.IO.Stream stream) {
        _foodId = SerializeUtils.ReadInt(stream); // 美食ID
    }

    public int FoodId {
        get {
            return this._foodId;
        }
        set {
            this._foodId = value;
        }
    }

    /// <summary>
    /// Constant type id, shared by every instance.
    /// </summary>
    public override int GetId () {
        return 106202;
    }
}
