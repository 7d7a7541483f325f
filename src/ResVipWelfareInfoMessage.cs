/*
 * Carries two ints, the received flag and the vip level it was received at, written and read in
 * that order.
 */
using System.IO;

/// <summary>
/// Whether the vip welfare was received (1) and at which vip level.
/// </summary>
public class ResVipWelfareInfoMessage : Message {

    /// <summary>
    /// Stored as a plain int, not a bool, so any value the stream holds is kept; the code itself
    /// never checks it against 0 or 1.
    /// </summary>
    private int _received;
    private int _receivedVip;

    public ResVipWelfareInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _received);
        SerializeUtils.WriteInt(stream, _receivedVip);
    }

    public override void Deserialize(Stream stream) {
        _received = SerializeUtils.ReadInt(stream);
        _receivedVip = SerializeUtils.ReadInt(stream);
    }

    public int Received {
        get {
            return this._received;
        }
        set {
            this._received = value;
        }
    }

    public int ReceivedVip {
        get {
            return this._receivedVip;
        }
        set {
            this._receivedVip = value;
        }
    }

    public override int GetId () {
        return 970202;
    }
}
