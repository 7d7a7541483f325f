/*
 * Carries an item id followed by a count, both ints. Deserialize must read them in the order
 * Serialize writes them, or each value would land in the other's field.
 */
using System.IO;

/// <summary>
/// Uses a count of one bag item; answered by ResUseItemMessage.
/// </summary>
public class ReqUseItemMessage : Message {

    private int _itemId;
    private int _count;

    public ReqUseItemMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _itemId);
        // Count goes after the item id; swapping these two writes without swapping the reads would
        // swap the values on the reading side.
        SerializeUtils.WriteInt(stream, _count);
    }

    public override void Deserialize(Stream stream) {
        _itemId = SerializeUtils.ReadInt(stream);
        _count = SerializeUtils.ReadInt(stream);
    }

    public int ItemId {
        get {
            return this._itemId;
        }
        set {
            this._itemId = value;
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

    public override int GetId () {
        return 960101;
    }
}
