/*
 * Request carrying one int type code, which is 1 or 2 per its note.
 */
using System;
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqUseFoodMessage : Message {

    /// <summary>
    /// Defaults to 0, outside the two listed codes, until Type is set.
    /// </summary>
    private int _type; // 吃美食类型  1 无参美食 2 有参美食

    public ReqUseFoodMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _type); // 吃美食类型  1 无参美食 2 有参美食
    }

    public override void Deserialize(System.IO.Stream stream) {
        _type = SerializeUtils.ReadInt(stream); // 吃美食类型  1 无参美食 2 有参美食
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public override int GetId () {
        return 106203;
    }
}
