/*
 * Carries one bag id as the whole body. It is written with WriteLong and read with ReadLong, so
 * both sides must treat it as a long rather than an int.
 */
using System.IO;

/// <summary>
/// Asks who received a guild gift bag; answered by ResViewGangBagReceiveDetailMessage.
/// </summary>
public class ReqViewGangBagReceiveDetailMessage : Message {

    private long _bagId;

    public ReqViewGangBagReceiveDetailMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _bagId);
    }

    public override void Deserialize(Stream stream) {
        _bagId = SerializeUtils.ReadLong(stream);
    }

    public long BagId {
        get {
            return this._bagId;
        }
        set {
            this._bagId = value;
        }
    }

    public override int GetId () {
        // The same constant for every instance, whatever BagId holds.
        return 966103;
    }
}
