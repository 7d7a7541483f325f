/*
 * Carries one int result code, written and read as a single int.
 */
using System.IO;

/// <summary>
/// Reply to ReqSoulPressUpgradeMessage; Result 0 is success.
/// </summary>
public class ResSoulPressUpgradeMessage : Message {

    /// <summary>
    /// Starts at 0, the success code, so an unfilled message reads as success.
    /// </summary>
    private int _result;

    public ResSoulPressUpgradeMessage()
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
        return 962204;
    }
}
