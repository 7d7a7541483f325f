/*
 * Wraps one SoulTrialOppenentInfo bean as its entire payload, written with WriteBean and read back
 * with ReadBean. The field starts as an empty bean, so a fresh reply serializes without first
 * setting the opponent.
 */
using System.IO;

/// <summary>
/// The current soul trial opponent.
/// </summary>
public class ResSoulTrialOppenentMessage : Message {

    private SoulTrialOppenentInfo _soulTrialOppenent = new SoulTrialOppenentInfo();

    public ResSoulTrialOppenentMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _soulTrialOppenent);
    }

    public override void Deserialize(Stream stream) {
        _soulTrialOppenent = SerializeUtils.ReadBean<SoulTrialOppenentInfo>(stream);
    }

    public SoulTrialOppenentInfo SoulTrialOppenent {
        get {
            return this._soulTrialOppenent;
        }
        set {
            this._soulTrialOppenent = value;
        }
    }

    public override int GetId () {
        return 963202;
    }
}
