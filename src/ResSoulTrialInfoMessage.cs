/*
 * Wraps one SoulTrialInfo bean, which is the whole payload. The field starts as an empty bean so a
 * new reply can be serialized at once, and Deserialize swaps in the bean read from the stream.
 */
using System.IO;

/// <summary>
/// The player's soul trial state.
/// </summary>
public class ResSoulTrialInfoMessage : Message {

    private SoulTrialInfo _soulTrialInfo = new SoulTrialInfo();

    public ResSoulTrialInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _soulTrialInfo);
    }

    public override void Deserialize(Stream stream) {
        _soulTrialInfo = SerializeUtils.ReadBean<SoulTrialInfo>(stream);
    }

    public SoulTrialInfo SoulTrialInfo {
        get {
            return this._soulTrialInfo;
        }
        set {
            this._soulTrialInfo = value;
        }
    }

    public override int GetId () {
        return 963201;
    }
}
