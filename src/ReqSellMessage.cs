/*
 * Packs three ints, sid, num and price, in that fixed order, and Deserialize reads them in the
 * same order. Swapping two writes would put the count into the price slot on the reading side,
 * since the wire holds no field names.
 */
using System.IO;

/// <summary>
/// Sells a count of one bag item at its price; ItemManager.
/// </summary>
public class ReqSellMessage : Message {

    private int _sid;
    private int _num;
    private int _price;

    public ReqSellMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _sid);
        SerializeUtils.WriteInt(stream, _num);
        SerializeUtils.WriteInt(stream, _price);
    }

    public override void Deserialize(Stream stream) {
        _sid = SerializeUtils.ReadInt(stream);
        _num = SerializeUtils.ReadInt(stream);
        _price = SerializeUtils.ReadInt(stream);
    }

    public int Sid {
        get {
            return this._sid;
        }
        set {
            this._sid = value;
        }
    }

    public int Num {
        get {
            return this._num;
        }
        set {
            this._num = value;
        }
    }

    /// <summary>
    /// Price is sent beside the count; this message neither multiplies the two nor checks either
    /// one.
    /// </summary>
    public int Price {
        get {
            return this._price;
        }
        set {
            this._price = value;
        }
    }

    public override int GetId () {
        return 960100;
    }
}
