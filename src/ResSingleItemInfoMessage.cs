/*
 * Wraps one ItemInfo bean, written and read as a single bean with no count.
 */
using System.IO;

/// <summary>
/// One bag item that changed or was added.
/// </summary>
public class ResSingleItemInfoMessage : Message {

    /// <summary>
    /// Initialised to a new bean; Deserialize swaps in a new instance, so references taken earlier
    /// keep the old item.
    /// </summary>
    private ItemInfo _itemInfo = new ItemInfo();

    public ResSingleItemInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _itemInfo);
    }

    public override void Deserialize(Stream stream) {
        _itemInfo = SerializeUtils.ReadBean<ItemInfo>(stream);
    }

    public ItemInfo ItemInfo {
        get {
            return this._itemInfo;
        }
        set {
            this._itemInfo = value;
        }
    }

    public override int GetId () {
        return 960200;
    }
}
