/*
 * Response carrying one int guide type, 1 or 2 per its note, with no other data.
 */
using System;
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ResGuideScoreMessage : Message {

    /// <summary>
    /// Defaults to 0, which is not one of the listed types, until Type is set.
    /// </summary>
    private int _type; // 引导类型，1日常副本引导，2突破引导

    public ResGuideScoreMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _type); // 引导类型，1日常副本引导，2突破引导
    }

    public override void Deserialize(System.IO.Stream stream) {
        _type = SerializeUtils.ReadInt(stream); // 引导类型，1日常副本引导，2突破引导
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
        return 213203;
    }
}
