/*
 * Carries a list of ShopItemInfo beans and an int close time. The list goes first as a short count
 * plus each bean, then the close time. Deserialize mirrors that order, so the close time is read
 * only after every item bean has been consumed.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The special shop's items and the seconds until it closes.
/// </summary>
public class ResSpecialShopInfoMessage : Message {

    private List<ShopItemInfo> _shopItemList = new List<ShopItemInfo>();
    private int _closeTime;

    public ResSpecialShopInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_shopItemList.Count);
        for (int i = 0; i < _shopItemList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _shopItemList[i]);
        }
        SerializeUtils.WriteInt(stream, _closeTime);
    }

    public override void Deserialize(Stream stream) {
        // A fresh list replaces the old one on each read. GetShopItemList hands back that same
        // list rather than a copy, so caller edits show up in the next Serialize.
        _shopItemList = new List<ShopItemInfo>();
        int _shopItemListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _shopItemListLength; i ++) {
            _shopItemList.Add(SerializeUtils.ReadBean<ShopItemInfo>(stream));
        }
        _closeTime = SerializeUtils.ReadInt(stream);
    }

    public List<ShopItemInfo> GetShopItemList () {
        return this._shopItemList;
    }
    public void SetShopItemList (List<ShopItemInfo> shopItemList) {
        this._shopItemList = shopItemList;
    }

    public int CloseTime {
        get {
            return this._closeTime;
        }
        set {
            this._closeTime = value;
        }
    }

    public override int GetId () {
        return 970205;
    }
}
