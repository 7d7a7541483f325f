/*
 * Sends the lottery type and then the free flag, two ints in a fixed order. Deserialize reads them
 * back in that order.
 */
using System.IO;

/// <summary>
/// Draws a lottery of one type; IsFree 1 for a free draw.
/// </summary>
public class ReqStartLotteryMessage : Message {

    private int _type;
    /// <summary>
    /// Kept as an int rather than a bool; values other than 1 are passed through unchecked.
    /// </summary>
    private int _isFree;

    public ReqStartLotteryMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _isFree);
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
        _isFree = SerializeUtils.ReadInt(stream);
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public int IsFree {
        get {
            return this._isFree;
        }
        set {
            this._isFree = value;
        }
    }

    public override int GetId () {
        return 970102;
    }
}
