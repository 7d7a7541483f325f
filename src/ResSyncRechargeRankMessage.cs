/*
 * Carries two RechargeRankDate beans, recharge then consume, written and read in that order.
 * Because both share one type, swapping the order on either side would silently exchange them.
 */
using System.IO;

/// <summary>
/// The recharge and consume ranking events.
/// </summary>
public class ResSyncRechargeRankMessage : Message {

    /// <summary>
    /// Both fields start as empty beans, so a fresh reply serializes without setup; Deserialize
    /// replaces each with the bean read from the stream.
    /// </summary>
    private RechargeRankDate _recharge = new RechargeRankDate();
    private RechargeRankDate _consume = new RechargeRankDate();

    public ResSyncRechargeRankMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _recharge);
        SerializeUtils.WriteBean(stream, _consume);
    }

    public override void Deserialize(Stream stream) {
        _recharge = SerializeUtils.ReadBean<RechargeRankDate>(stream);
        _consume = SerializeUtils.ReadBean<RechargeRankDate>(stream);
    }

    public RechargeRankDate Recharge {
        get {
            return this._recharge;
        }
        set {
            this._recharge = value;
        }
    }

    public RechargeRankDate Consume {
        get {
            return this._consume;
        }
        set {
            this._consume = value;
        }
    }

    public override int GetId () {
        return 970204;
    }
}
