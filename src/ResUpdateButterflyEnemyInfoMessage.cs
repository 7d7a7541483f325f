/*
 * Wraps one ButterflyOpponentInfo bean for a single changed butterfly opponent and moves it to or
 * from a stream as one bean.
 */
using System.IO;

/// <summary>
/// One changed butterfly opponent.
/// </summary>
public class ResUpdateButterflyEnemyInfoMessage : Message {

    /// <summary>
    /// Begins as a new empty bean, so a fresh message still has something to write.
    /// </summary>
    private ButterflyOpponentInfo _opponentInfo = new ButterflyOpponentInfo();

    public ResUpdateButterflyEnemyInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _opponentInfo);
    }

    public override void Deserialize(Stream stream) {
        _opponentInfo = SerializeUtils.ReadBean<ButterflyOpponentInfo>(stream);
    }

    public ButterflyOpponentInfo OpponentInfo {
        get {
            return this._opponentInfo;
        }
        set {
            this._opponentInfo = value;
        }
    }

    public override int GetId () {
        return 968201;
    }
}
