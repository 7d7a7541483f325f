/*
 * Fills and runs a purchase dialog for one shop entry, which arrives as a BuyItemInfo when the
 * attached OpenClosePanel starts opening. The entry's systemType picks one of three paths. The
 * Puyuan shop and special shop paths read the remaining count, premium tier and price from their
 * managers. The Million path reads a store config and a score check. Each path then calls
 * SetShopInfo to fill the shared labels and currency icon. Buying dispatches on the same
 * systemType, and change events from both shop managers re-run the matching update while the panel
 * is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BuyItemPanel : MonoBehaviour
{
    public ItemIconInfo itemIcon;
    public UILabel labName;
    public UILabel labHaveCount;
    public UILabel labDesc;
    public UISprite imgMoneyType;
    public UILabel labMoneyCost;
    public UILabel buyLab;
    public UIButton btnClose;
    public UIButton btnBuy;
    /// <summary>
    /// Runs when the next purchase costs more than the first one, as decided by the premium check
    /// in the two shop update methods.
    /// </summary>
    public EventDelegate premiumEffect;

    /// <summary>
    /// Set on each open from the open parameter. It is null when that parameter was not a
    /// BuyItemInfo, and then the change handlers and the buy button do nothing.
    /// </summary>
    private BuyItemInfo _buyItemInfo;
    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        // Hooks open start so the parameter is stored and the labels are filled as the panel
        // begins opening.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnClose.onClick, OnClose);
        EventDelegate.Add(btnBuy.onClick, OnBuyItem);

        // These subscriptions last for the panel's whole lifetime, not only while it is open. That
        // is why both handlers check IsOpened. OnDestroy removes them.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Shop.OnShopItemChangeEvent += OnShopItemChange;
        gameMgr.SpecialShopMgr.OnShopItemChangeEvent += OnSpecialShopItemChange;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // When the GameManager instance is already null, unsubscribing is skipped, so reaching
        // through it does not throw.
        if (gameMgr != null)
        {
            gameMgr.Shop.OnShopItemChangeEvent -= OnShopItemChange;
            Singleton<GameManager>.Instance.SpecialShopMgr.OnShopItemChangeEvent -= OnSpecialShopItemChange;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // A parameter of another type gives null here, and the labels keep whatever the previous
        // open left in them.
        _buyItemInfo = param as BuyItemInfo;
        if (_buyItemInfo == null)
            return;

        // Any systemType other than these three leaves the labels untouched.
        SystemType systemType = _buyItemInfo.systemType;
        if (systemType == SystemType.PuyuanShop)
        {
            UpdateShopItemInfo();
        }
        else if (systemType == SystemType.Million)
        {
            UpdateMillionItemInfo();
        }
        else if (systemType == SystemType.SpecialShop)
        {
            UpdateSpecialShopItemInfo();
        }
    }

    private void OnShopItemChange(ShopType shopType, ShopItemInfo itemInfo)
    {
        // Ignored while closed, or when the open entry belongs to another system. The event's
        // arguments are not compared with the open entry, so any change in the shop triggers a
        // full refresh.
        if (!_openClosePanel.IsOpened)
            return;

        if (_buyItemInfo == null || _buyItemInfo.systemType != SystemType.PuyuanShop)
            return;

        UpdateShopItemInfo();
    }

    //更新蒲公英商店商品信息
    private void UpdateShopItemInfo()
    {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        // Returns without touching the labels when the id has no base config.
        ShopBaseInfo shopBaseInfo = shopMgr.GetShopBaseInfo(_buyItemInfo.shopItemId);
        if (shopBaseInfo == null)
            return;

        int itemId = shopBaseInfo.ShopItemDetail.ItemId;
        ShopItemInfo shopItemInfo = shopMgr.GetShopItem(_buyItemInfo.shopType, _buyItemInfo.index);

        // Reading Times as the purchase limit and ResNum as what is left, the difference is the
        // number already bought. For example, Times 5 and ResNum 3 give 2, so the premium for
        // purchase 3 is compared with that of purchase 1.
        int totalUseCount = shopBaseInfo.Times - shopItemInfo.ResNum;
        StorePremiumConfigs storePremiumConfigs = Singleton<ConfigManager>.Instance.StorePremiumConfig;
        float curPrice = storePremiumConfigs.GetPremium(shopBaseInfo.PremiumType, totalUseCount + 1);
        float firstPrice = storePremiumConfigs.GetPremium(shopBaseInfo.PremiumType, 1);
        // Triggered only when the next tier costs strictly more than the first. Equal tiers show
        // no effect.
        if (curPrice > firstPrice)
            premiumEffect.Execute();

        // The label takes three forms. With more than one left, the count is formatted in (ResNum
        // 3 shows 3). Exactly one left uses one fixed text, and zero or below uses another.
        if (shopItemInfo.ResNum > 1)
        {
            buyLab.text = string.Format(LanUtil.GetLanStr(2112), shopItemInfo.ResNum);
        }
        else if (shopItemInfo.ResNum == 1)
        {
            buyLab.text = LanUtil.GetLanStr(2109);
        }
        else
        {
            buyLab.text = LanUtil.GetLanStr(2113);
        }

        // The button is disabled once nothing is left, so a sold-out entry cannot reach OnBuyItem
        // from it.
        btnBuy.isEnabled = shopItemInfo.ResNum > 0;

        // The shown price is computed by the shop manager from the live shop item, rather than
        // read from shopBaseInfo.Price as the Million path does.
        int itemPrice = shopMgr.GetItemPrice(_buyItemInfo.shopType, shopItemInfo);
        bool bEnoughMoney = shopMgr.CheckItemPrice(_buyItemInfo.shopType, _buyItemInfo.index);

        SetShopInfo(itemId, IconSystemId.Shop, shopBaseInfo.CommodityDesc,
            shopBaseInfo.PriceType, itemPrice, shopBaseInfo.ShopItemDetail.ItemCount, shopBaseInfo.CommodityName, bEnoughMoney);
    }

    //更新百万大奖商品信息
    private void UpdateMillionItemInfo()
    {
        // Million entries keep no remaining count here. The label is always the single-purchase
        // text and the button is always enabled, so limits surface only through the exchange
        // result in BuyMillionItem.
        ShopBaseInfo shopBaseInfo = Singleton<GameManager>.Instance.MillionLuckMgr.GetMillionStoreConfig(_buyItemInfo.shopItemId);
        if (shopBaseInfo == null)
            return;

        int itemId = shopBaseInfo.ShopItemDetail.ItemId;
        bool bEnoughMoney = MillionLuckMgr.HasEnoughScoreToExchangeItem(_buyItemInfo.shopItemId);
        buyLab.text = LanUtil.GetLanStr(2109);
        btnBuy.isEnabled = true;
        SetShopInfo(itemId, IconSystemId.Million, shopBaseInfo.CommodityDesc,
            shopBaseInfo.PriceType, shopBaseInfo.Price, shopBaseInfo.ShopItemDetail.ItemCount, shopBaseInfo.CommodityName, bEnoughMoney);
    }

    /// <summary>
    /// Same gating as OnShopItemChange, but for the special shop manager's event, which carries no
    /// shop type.
    /// </summary>
    private void OnSpecialShopItemChange(ShopItemInfo itemInfo)
    {
        if (!_openClosePanel.IsOpened)
            return;

        if (_buyItemInfo == null || _buyItemInfo.systemType != SystemType.SpecialShop)
            return;

        UpdateSpecialShopItemInfo();
    }

    //更新特权商店商品信息
    private void UpdateSpecialShopItemInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Base info comes from the regular shop manager, while the live item, price and
        // affordability come from SpecialShopMgr. The premium and count logic mirrors
        // UpdateShopItemInfo.
        ShopBaseInfo shopBaseInfo = gameMgr.Shop.GetShopBaseInfo(_buyItemInfo.shopItemId);
        if (shopBaseInfo == null)
            return;

        int itemId = shopBaseInfo.ShopItemDetail.ItemId;
        ShopItemInfo shopItemInfo = gameMgr.SpecialShopMgr.GetShopItem(_buyItemInfo.index);

        int totalUseCount = shopBaseInfo.Times - shopItemInfo.ResNum;
        StorePremiumConfigs storePremiumConfigs = Singleton<ConfigManager>.Instance.StorePremiumConfig;
        float curPrice = storePremiumConfigs.GetPremium(shopBaseInfo.PremiumType, totalUseCount + 1);
        float firstPrice = storePremiumConfigs.GetPremium(shopBaseInfo.PremiumType, 1);
        if (curPrice > firstPrice)
            premiumEffect.Execute();

        if (shopItemInfo.ResNum > 1)
        {
            buyLab.text = string.Format(LanUtil.GetLanStr(2112), shopItemInfo.ResNum);
        }
        else if (shopItemInfo.ResNum == 1)
        {
            buyLab.text = LanUtil.GetLanStr(2109);
        }
        else
        {
            buyLab.text = LanUtil.GetLanStr(2113);
        }

        btnBuy.isEnabled = shopItemInfo.ResNum > 0;

        // Price and affordability use static SpecialShopMgr methods on the item alone, with no
        // shop type or index.
        int itemPrice = SpecialShopMgr.GetItemPrice(shopItemInfo);
        bool bEnoughMoney = SpecialShopMgr.CheckItemPrice(shopItemInfo);

        SetShopInfo(itemId, IconSystemId.Shop, shopBaseInfo.CommodityDesc,
            shopBaseInfo.PriceType, itemPrice, shopBaseInfo.ShopItemDetail.ItemCount, shopBaseInfo.CommodityName, bEnoughMoney);
    }

    /// <summary>
    /// desc and name are language-string ids, not text. count is the bundle size shown beside the
    /// name, not the amount owned.
    /// </summary>
    private void SetShopInfo(int itemId, IconSystemId iconSystem, int desc, int priceType, int price, int count, int name, bool enoughMoney)
    {
        itemIcon.SetItemEx(itemId);

        ItemInfo itemInfo = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(itemId);
        // The owned count falls back to 0 when the item manager has no entry for this id.
        labHaveCount.text = string.Format(LanUtil.GetLanStr(48), itemInfo == null ? 0 : itemInfo.ItemCount);
        labDesc.text = ItemManager.GetItemDescription(itemId, desc);
        labMoneyCost.text = string.Format(LanUtil.GetLanStr(2306), price);
        labMoneyCost.color = SceneSingleton<ColorConfig>.Instance.GetColor(
            enoughMoney ? ColorConfig.ENOUGH_COLOR : ColorConfig.NOT_ENOUGH_COLOR);

        // Global.defaultStringBuilder is shared, so it must be cleared before use, and its text is
        // taken out with ToString at once.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // The name label joins the localized name with the bundle count, using the same format
        // string as the cost label.
        labName.text = sb.Append(LanUtil.GetLanStr(name)).Append(string.Format(LanUtil.GetLanStr(2306), count)).ToString();

        int priceIconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(iconSystem, priceType);
        ResourceConfig priceIconAtlas = null;
        var priceIconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, priceIconId, out priceIconAtlas);
        // When no icon resource matches, the sprite keeps whatever currency icon a previous open
        // set.
        if (priceIconResource != null)
        {
            imgMoneyType.atlas = priceIconAtlas.IconAtlas;
            imgMoneyType.spriteName = priceIconResource.iconSprite;
        }
    }

    private void OnBuyItem()
    {
        if (_buyItemInfo == null)
            return;

        // Shop and special-shop purchases keep the dialog open so the change events can refresh
        // the count. A Million exchange closes it right after, whatever the result.
        if (_buyItemInfo.systemType == SystemType.PuyuanShop)
        {
            BuyShopItem();
        }
        else if (_buyItemInfo.systemType == SystemType.Million)
        {
            BuyMillionItem();
            OnClose();
        }
        else if (_buyItemInfo.systemType == SystemType.SpecialShop)
        {
            BuySpecialShopItem();
        }
    }

    //购买商店物品
    private void BuyShopItem()
    {
        ShopType shopType = _buyItemInfo.shopType;
        ShopMgr gameMgr = Singleton<GameManager>.Instance.Shop;
        CheckBuyResult result = gameMgr.BuyShopItem(shopType, _buyItemInfo.index);
        // Results other than the two handled here show no message.
        if (result == CheckBuyResult.MaxNum)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3702));
        }
        else if (result == CheckBuyResult.CurrencyNotEnough)
        {
            // The currency type is asked of the manager so NoticeCurrencyNotEnough can pick the
            // matching prompt.
            CurrencyType currencyType = gameMgr.GetItemCurrencyType(shopType, _buyItemInfo.index);
            NoticeCurrencyNotEnough(currencyType);
        }
    }

    //购买百万大奖商店物品
    private void BuyMillionItem()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        // Only score shortage and the item limit produce a tip; other results are silent.
        MillionLuckMgr.ExchangeResult result = Singleton<GameManager>.Instance.MillionLuckMgr.ExchangeMillionItem(_buyItemInfo.shopItemId);
        if (result == MillionLuckMgr.ExchangeResult.ScoreNotEnough)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(104002));
        }
        else if (result == MillionLuckMgr.ExchangeResult.MaxItemNum)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3702));
        }
    }

    //购买特权商店物品
    private void BuySpecialShopItem()
    {
        SpecialShopMgr specialShopMgr = Singleton<GameManager>.Instance.SpecialShopMgr;
        CheckBuyResult result = specialShopMgr.BuyShopItem(_buyItemInfo.index);
        if (result == CheckBuyResult.MaxNum)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3702));
        }
        else if (result == CheckBuyResult.NotOpen)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3737));
        }
        else if (result == CheckBuyResult.CurrencyNotEnough)
        {
            CurrencyType currencyType = specialShopMgr.GetItemCurrencyType(_buyItemInfo.index);
            NoticeCurrencyNotEnough(currencyType);
        }
    }

    private void NoticeCurrencyNotEnough(CurrencyType currencyType)
    {
        // Gold and Soul lead to their own AlertMgr notices, and each point currency gets a simple
        // tip. A currency not listed here shows nothing.
        if (currencyType == CurrencyType.Gold)
        {
            Singleton<AlertMgr>.Instance.NoticeExchangeGold();
        }
        else if (currencyType == CurrencyType.Soul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
        else if (currencyType == CurrencyType.ArenaPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3708));
        }
        else if (currencyType == CurrencyType.GangContributePoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4674));
        }
        else if (currencyType == CurrencyType.RankPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3724));
        }
        else if (currencyType == CurrencyType.SoulTrialPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2900));
        }
        else if (currencyType == CurrencyType.WorldBossPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101225));
        }
    }

    /// <summary>
    /// Called by the close button and after every Million exchange.
    /// </summary>
    public void OnClose()
    {
        _openClosePanel.Close(false);
    }
}
