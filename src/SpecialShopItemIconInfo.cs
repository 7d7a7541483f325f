/*
 * Shows one entry of the special shop grid. SetShopItem looks up the base shop data by ShopItemId
 * and fills in the name, the icon, the currency sprite, the price text colored by affordability,
 * the sold-out mark and the count. A buy click hands the stored item to the owning
 * SpecialShopPanel.
 */
using UnityEngine;

public class SpecialShopItemIconInfo : MonoBehaviour
{
    public UILabel shopItemNameLab;
    public ItemIconInfo shopItemIco;
    public UISprite buyTypeSpr;
    public UIButton buyBtn;

    public UILabel priceLab;
    public GameObject sellOutSpr;

    public UILabel countLab;

    public SpecialShopPanel specialShopPanel;
    private ShopItemInfo _shopItemInfo;

    /// <summary>
    /// Returns 0 before any item is set. SpecialShopPanel matches changed items to rows by this
    /// value.
    /// </summary>
    public int Index
    {
        get { return (_shopItemInfo != null) ? _shopItemInfo.Index : 0; }
    }

    void Awake()
    {
        if (shopItemNameLab == null || shopItemIco == null || buyTypeSpr == null || buyBtn == null ||
            priceLab == null || sellOutSpr == null || countLab == null || specialShopPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialShopItemIcoInfo bind error");
            return;
        }

        EventDelegate.Add(buyBtn.onClick, OnBuyClick);
    }

    public void SetShopItem(ShopItemInfo shopItemInfo)
    {
        _shopItemInfo = shopItemInfo;

        ShopBaseInfo shopBaseInfo = GameManager.Instance.Shop.GetShopBaseInfo(shopItemInfo.ShopItemId);
        // For an unknown id the labels keep their old content, although _shopItemInfo has already
        // been replaced.
        if (shopBaseInfo == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("not exist special shop Item: " + shopItemInfo.ShopItemId);
            return;
        }

        shopItemNameLab.text = LanUtil.GetLanStr(shopBaseInfo.CommodityName);
        shopItemIco.SetItemEx(shopBaseInfo.CommodityIcon);
        // The currency sprite is found through the icon config from the price type. If no resource
        // is found, the sprite is left unchanged.
        int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, shopBaseInfo.PriceType);
        ResourceConfig priceConfig = null;
        ResourceConfig.Resource priceResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out priceConfig);
        if (priceResource != null)
        {
            buyTypeSpr.atlas = priceConfig.IconAtlas;
            buyTypeSpr.spriteName = priceResource.iconSprite;
        }

        if (priceLab != null)
        {
            priceLab.text = string.Format(LanUtil.GetLanStr(2306), SpecialShopMgr.GetItemPrice(shopItemInfo));
            // Color 14 is used when CheckItemPrice fails and 13 otherwise, the same pair the panel
            // uses for its refresh label.
            if (!SpecialShopMgr.CheckItemPrice(shopItemInfo))
            {
                priceLab.color = ColorConfig.Instance.GetColor(14);
            }
            else
            {
                priceLab.color = ColorConfig.Instance.GetColor(13);
            }
        }

        // The sold-out mark shows only when the remaining count is exactly 0.
        sellOutSpr.gameObject.SetActive(_shopItemInfo.ResNum == 0);
        countLab.text = string.Format(LanUtil.GetLanStr(2306), shopBaseInfo.ShopItemDetail.ItemCount);
    }

    void OnBuyClick()
    {
        specialShopPanel.BuyShopItem(_shopItemInfo);
    }
}
