/*
 * Response echoing one completed guide step id as a single int, in the same layout as
 * ReqSaveFreshGuideMessage.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ResSaveFreshGuideMessage : Message {

    /// <summary>
    /// Defaults to 0 until it is set or read from a stream.
    /// </summary>
    private int _completedId; // 完成的步骤ID

    public ResSaveFreshGuideMessage()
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
        return 213102;
    }
}
