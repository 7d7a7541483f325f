/*
 * Wraps one UnlimitFightBaseInfo bean for a single changed unlimit fight and moves it to or from a
 * stream as one bean.
 */
using System.IO;

/// <summary>
/// One changed unlimit fight.
/// </summary>
public class ResUnlimitFightInfoMessage : Message {

    private UnlimitFightBaseInfo _unlimitFightBaseInfo = new UnlimitFightBaseInfo();

    public ResUnlimitFightInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _unlimitFightBaseInfo);
    }

    public override void Deserialize(Stream stream) {
        // Deserialize swaps in the bean just read, so an object taken earlier from the
        // UnlimitFightBaseInfo getter is not updated.
        _unlimitFightBaseInfo = SerializeUtils.ReadBean<UnlimitFightBaseInfo>(stream);
    }

    public UnlimitFightBaseInfo UnlimitFightBaseInfo {
        get {
            return this._unlimitFightBaseInfo;
        }
        set {
            this._unlimitFightBaseInfo = value;
        }
    }

    public override int GetId () {
        return 967203;
    }
}
