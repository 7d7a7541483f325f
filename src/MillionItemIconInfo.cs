/*
 * Represents one exchange entry. Init stores the store id and fills the item icon, count, price
 * and localized name from the store and item configs. OnExchange reports that stored id through
 * ExchangeEvent.
 */
using UnityEngine;

public class MillionItemIconInfo : MonoBehaviour {
    [SerializeField]
    public ItemIconInfo item;

    [SerializeField]
    public UILabel labelName;

    [SerializeField]
    public IconController price;

    public event Callback<int> ExchangeEvent;
    private int _id;
    private void Awake()
    {
        if (item == null || labelName == null || price == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionItemIconInfo component not bind!");
            }
            return;
        }
    }
    public void Init(int id)
    {
        _id = id;

        ShopBaseInfo info = Singleton<GameManager>.Instance.MillionLuckMgr.GetMillionStoreConfig(id);
        int itemId = info.ShopItemDetail.ItemId;
        int itemCount = info.ShopItemDetail.ItemCount;
        item.SetItem(itemId, itemCount, null);
        price.SetIcon(info.PriceType, info.Price, null);


        // The name comes from the item config of the shop item, not from the store entry itself.
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        labelName.text = LanUtil.GetLanStr(config.ItemName);
    }

    /// <summary>
    /// Reports the _id set by the last Init, or 0 if Init has not run.
    /// </summary>
    public void OnExchange()
    {
        if (ExchangeEvent != null) {
            ExchangeEvent(_id);
        }
    }
}
