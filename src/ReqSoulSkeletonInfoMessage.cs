using System.IO;

/// <summary>
/// Asks for the soul skeleton; MonthCardState tells whether the player has a month card.
/// </summary>
public class ReqSoulSkeletonInfoMessage : Message {

    private int _monthCardState;

    public ReqSoulSkeletonInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _monthCardState);
    }

    public override void Deserialize(Stream stream) {
        _monthCardState = SerializeUtils.ReadInt(stream);
    }

    public int MonthCardState {
        get {
            return this._monthCardState;
        }
        set {
            this._monthCardState = value;
        }
    }

    public override int GetId () {
        return 962104;
    }
}
