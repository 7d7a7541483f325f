/*
 * Moves the bag items whose counts changed as a short count followed by one ItemInfo bean each,
 * with Deserialize rebuilding a new list in the same order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The bag items whose counts changed.
/// </summary>
public class ResUpdateItemInfoMessage : Message {

    private List<ItemInfo> _itemList = new List<ItemInfo>();

    public ResUpdateItemInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_itemList.Count);
        for (int i = 0; i < _itemList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _itemList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _itemList = new List<ItemInfo>();
        // A count read as zero or less leaves the list empty.
        int _itemListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _itemListLength; i ++) {
            _itemList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the held list itself, so adding or removing items through it changes what Serialize
    /// sends.
    /// </summary>
    public List<ItemInfo> GetItemList () {
        return this._itemList;
    }
    public void SetItemList (List<ItemInfo> itemList) {
        this._itemList = itemList;
    }

    public override int GetId () {
        return 960201;
    }
}
