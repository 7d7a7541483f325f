/*
 * Carries only the int result of a soul skeleton level-up, written and read as a single int; GetId
 * gives the constant that sets this reply apart from the other message types.
 */
using System.IO;

/// <summary>
/// Reply to ReqSoulSkeletonLevelUpMessage; Result 0 is success.
/// </summary>
public class ResSoulSkeletonLevelUpMessage : Message {

    private int _result;

    public ResSoulSkeletonLevelUpMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public override int GetId () {
        return 962208;
    }
}
