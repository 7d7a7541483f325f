/*
 * Carries the result of a soul resonance level-up as a status int followed by a SoulResonance
 * bean. Both are written and read in that same order, so the two ends agree on the layout.
 */
using System.IO;

/// <summary>
/// Reply to ReqSoulResonanceUpLevelMessage; Success 0 means it worked, with the skill's new state.
/// </summary>
public class ResSoulResonanceUpLevelMessage : Message {

    private int _success;
    /// <summary>
    /// Starts as an empty SoulResonance so Serialize works on a freshly constructed reply;
    /// Deserialize replaces it with the bean read from the stream.
    /// </summary>
    private SoulResonance _soulResonance = new SoulResonance();

    public ResSoulResonanceUpLevelMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _success);
        SerializeUtils.WriteBean(stream, _soulResonance);
    }

    public override void Deserialize(Stream stream) {
        _success = SerializeUtils.ReadInt(stream);
        _soulResonance = SerializeUtils.ReadBean<SoulResonance>(stream);
    }

    public int Success {
        get {
            return this._success;
        }
        set {
            this._success = value;
        }
    }

    public SoulResonance SoulResonance {
        get {
            return this._soulResonance;
        }
        set {
            this._soulResonance = value;
        }
    }

    public override int GetId () {
        return 962206;
    }
}
