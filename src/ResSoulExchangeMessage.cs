/*
 * Carries three ints, the exchange type, a count and a ratio, written and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqSoulExchangeMessage: the exchange type (an ExchangeType), the count and the ratio.
/// </summary>
public class ResSoulExchangeMessage : Message {

    private int _type;
    /// <summary>
    /// Count and Ratio are stored independently; this class derives nothing from them, for instance
    /// no count-times-ratio total.
    /// </summary>
    private int _count;
    private int _ratio;

    public ResSoulExchangeMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _count);
        SerializeUtils.WriteInt(stream, _ratio);
    }

    public override void Deserialize(Stream stream) {
        // Reads must follow the write order exactly; all three are ints, so a swap would pass
        // unnoticed.
        _type = SerializeUtils.ReadInt(stream);
        _count = SerializeUtils.ReadInt(stream);
        _ratio = SerializeUtils.ReadInt(stream);
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public int Count {
        get {
            return this._count;
        }
        set {
            this._count = value;
        }
    }

    public int Ratio {
        get {
            return this._ratio;
        }
        set {
            this._ratio = value;
        }
    }

    public override int GetId () {
        return 207230;
    }
}
