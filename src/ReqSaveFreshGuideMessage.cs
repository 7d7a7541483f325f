/*
 * Request reporting one completed guide step id as a single int; ResSaveFreshGuideMessage uses the
 * same one-int layout.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqSaveFreshGuideMessage : Message {

    /// <summary>
    /// Defaults to 0 until CompletedId is set, and 0 is then what gets sent.
    /// </summary>
    private int _completedId; // 完成的步骤ID

    public ReqSaveFreshGuideMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _completedId); // 完成的步骤ID
    }

    public override void Deserialize(System.IO.Stream stream) {
        _completedId = SerializeUtils.ReadInt(stream); // 完成的步骤ID
    }

    public int CompletedId {
        get {
            return this._completedId;
        }
        set {
            this._completedId = value;
        }
    }

    public override int GetId () {
        return 213202;
    }
}
