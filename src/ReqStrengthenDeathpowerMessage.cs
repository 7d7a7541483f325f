/*
 * Sends one power id as a single int, the whole body of the message, and Deserialize reads it back
 * the same way.
 */
using System.IO;

/// <summary>
/// Strengthens the death power to PowerId; answered by ResStrengthenDeathpowerMessage.
/// </summary>
public class ReqStrengthenDeathpowerMessage : Message {

    private int _powerId;

    public ReqStrengthenDeathpowerMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _powerId);
    }

    public override void Deserialize(Stream stream) {
        _powerId = SerializeUtils.ReadInt(stream);
    }

    /// <summary>
    /// The id is sent as given; no check is made on it here.
    /// </summary>
    public int PowerId {
        get {
            return this._powerId;
        }
        set {
            this._powerId = value;
        }
    }

    public override int GetId () {
        return 969103;
    }
}
