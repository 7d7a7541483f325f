/*
 * Shows one shop slot, all read through ShopMgr for the given shop type. The slot holds a name, a
 * commodity icon and a currency icon, plus a price coloured by whether the player can pay. It also
 * shows the bundle count and a sold-out marker. The slot keeps its ShopItemInfo so the buy click
 * can pass it to the owning ShopPanel.
 */
using UnityEngine;

public class ShopItemIconInfo : MonoBehaviour
{
    public UILabel shopItemName;
    public ItemIconInfo shopItem;
    public UISprite buyTypeSpr;
    public UILabel priceLabel;
    public UISprite sellOutSpr;
    public UILabel countLabel;

    public ShopPanel shopPanel;

    private ShopItemInfo _shopItemInfo;

    public int Index
    {
        // Returns 0 before any item has been set.
        get { return _shopItemInfo == null ? 0 : _shopItemInfo.Index; }
    }

    private void Awake()
    {
        if (shopItemName == null || shopItem == null || buyTypeSpr == null || priceLabel == null 
            || sellOutSpr == null || countLabel == null || shopPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ShopItemIconInfo bind error! ");
            }
            return;
        }
    }

    public void SetShopItem(ShopType shopType, ShopItemInfo shopItemInfo)
    {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        // An unknown id returns before storing, so the previous item and display stay, and a later
        // buy click still uses the old item.
        ShopBaseInfo shopBaseInfo = shopMgr.GetShopBaseInfo(shopItemInfo.ShopItemId);
        if (shopBaseInfo == null)
            return;

        _shopItemInfo = shopItemInfo;

        if (shopItemName != null)
        {
            shopItemName.text = LanUtil.GetLanStr(shopBaseInfo.CommodityName);
        }

        shopItem.SetItemEx(shopBaseInfo.CommodityIcon);

        int priceIconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Shop, shopBaseInfo.PriceType);
        ResourceConfig priceIconAtlas = null;
        var priceIconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, priceIconId, out priceIconAtlas);
        // The currency icon is swapped only when an atlas is found.
        if (priceIconAtlas != null)
        {
            buyTypeSpr.atlas = priceIconAtlas.IconAtlas;
            buyTypeSpr.spriteName = priceIconRes.iconSprite;
        }

        if (priceLabel != null)
        {
            priceLabel.text = string.Format(LanUtil.GetLanStr(2306), shopMgr.GetItemPrice(shopType, shopItemInfo));
            // Affordability is checked by shop type and slot index, separately from the price just
            // shown.
            if (!shopMgr.CheckItemPrice(shopType, _shopItemInfo.Index))
            {
                priceLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.NOT_ENOUGH_COLOR);
            }
            else
            {
                priceLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.ENOUGH_COLOR);
            }
        }

        if (sellOutSpr != null)
        {
            // The sold-out marker shows only when exactly zero remain.
            sellOutSpr.gameObject.SetActive(_shopItemInfo.ResNum == 0);
        }

        if (countLabel != null)
        {
            countLabel.text = string.Format(LanUtil.GetLanStr(2306), shopBaseInfo.ShopItemDetail.ItemCount);
        }
    }

    public void OnBuyClick()
    {
        // Passes null when no item has been set yet.
        shopPanel.BuyItem(_shopItemInfo);
    }
}
