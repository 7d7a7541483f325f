/*
 * Sends the vip level whose gift is wanted as request 970100, with that single int as the whole
 * body.
 */
using System.IO;

/// <summary>
/// Takes the gift of one vip level; answered by ResVipRewardMessage.
/// </summary>
public class ReqVipRewardMessage : Message {

    private int _vipLevel;

    public ReqVipRewardMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // This is the only int in the body, matching the one ReadInt in Deserialize.
        SerializeUtils.WriteInt(stream, _vipLevel);
    }

    public override void Deserialize(Stream stream) {
        _vipLevel = SerializeUtils.ReadInt(stream);
    }

    public int VipLevel {
        get {
            return this._vipLevel;
        }
        set {
            this._vipLevel = value;
        }
    }

    public override int GetId () {
        return 970100;
    }
}
