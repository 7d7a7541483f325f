/*
 * Runs a shop window that shows one shop type at a time. Awake subscribes to ShopMgr events,
 * player attribute changes and the panel's open and close events. OpenShop then either draws
 * cached ShopInfo through UpdateShop or requests it, and the drawing happens later in
 * OnShopInfoChanged. UpdateShop reuses and grows a pool of item icons cloned from the template,
 * then sets the countdown, discount and refresh controls. Most handlers return while the panel is
 * closed or when the event names a shop other than _shopType. The refresh-timer subscription is
 * added by OpenShop and removed on close or destroy, and a flag tracks it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Awake and most handlers read IsOpened from this component, so it must sit on the same
/// GameObject.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ShopPanel : MonoBehaviour {
    /// <summary>
    /// Tabs, one per shop type. UpdateShopState hides the tabs of closed shops, and OpenShop
    /// switches on the tab that matches the shown shop.
    /// </summary>
    public List<ShopTypeItem> shopItems;
    public UIGrid shopTypeGrid;
    public UILabel refreshLab;

    public GameObject freeRefreshObj;
    public UIButton freeRefreshButton;
    public UILabel freeRefreshTimesLab;
    public GameObject cardRefreshObj;
    public UISprite refreshCardSpr;
    public UILabel refreshCardNumLab;
    public UIButton refreshCardButton;

    public UISprite discountSpr;
    public UILabel discountText;
	public GameObject puyuanShopLevelObj;

    public UIGridSpec shopItemGrid;
    /// <summary>
    /// Starts hidden and becomes the first pooled icon, so it also displays item 0 once a shop is
    /// drawn.
    /// </summary>
    public ShopItemIconInfo templateShopItem;

    /// <summary>
    /// Keeps OnShopRefreshTimeUpdate subscribed at most once. OpenShop sets it, and OnCloseStart
    /// and OnDestroy unsubscribe and clear it.
    /// </summary>
    private bool _isRegistShopRefreshTimeUpdateEvent = false;
    /// <summary>
    /// The last ShopInfo drawn. It is null until the first UpdateShop, and until then the refresh
    /// handlers and timer updates do nothing.
    /// </summary>
    private ShopInfo _curShop;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// The shop shown now. Handlers compare an event's shop type against it before acting.
    /// </summary>
    private ShopType _shopType;

    /// <summary>
    /// The icon pool grows to the largest item list seen and never shrinks. Unused entries are
    /// hidden in UpdateShop.
    /// </summary>
    private List<ShopItemIconInfo> _shopItemIconList = new List<ShopItemIconInfo>();
    /// <summary>
    /// Pairs a shop type with a currency display. OpenShop activates only the entries whose
    /// shopType matches the opened shop.
    /// </summary>
    [System.Serializable]
    public struct ShopCurrencyObj
    {
        public ShopType shopType;
        public GameObject currencyObj;
    }
    public List<ShopCurrencyObj> shopCurrencyObjs;
    #region MonoBehaviour function

    private void Awake() {
        // If any binding is missing, Awake returns before any subscription. In that case
        // _openClosePanel also stays unset.
        if (shopItems.Count == 0 || shopTypeGrid == null || discountText == null || templateShopItem == null || shopItems == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("shop panel bind error");
            }
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        ShopMgr shopMgr = gameMgr.Shop;
        shopMgr.BaseInfoChangedEvent += OnBaseInfoChanged;
        // Shop info changes and discount changes both go to OnShopInfoChanged, which redraws the
        // whole shop.
        shopMgr.OnShopInfoChangedEvent += OnShopInfoChanged;
        shopMgr.ShopDiscountChangedEvent += OnShopInfoChanged;
        shopMgr.OnShopRefreshStateChangedEvent += OnShopRefreshStateChanged;
        shopMgr.OnShopItemChangeEvent += OnShopItemChange;
		gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

		discountSpr.gameObject.SetActive(false);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		_openClosePanel.OnCloseStartEvent += OnCloseStart;
        InitShopItemInfo();

        EventDelegate.Add(freeRefreshButton.onClick, OnFreeRefreshShop);
        EventDelegate.Add(refreshCardButton.onClick, OnCardRefreshShop);
    }

    /// <summary>
    /// UpdateShop names each icon after its list index, and the grid sorts children by name.
    /// </summary>
    private void InitShopItemInfo() {
        shopItemGrid.sorting = UIGridSpec.Sorting.Alphabetic;
        templateShopItem.gameObject.SetActive(false);
        // Because the template counts as the first pool entry, a list of N items needs only N-1
        // clones.
        _shopItemIconList.Add(templateShopItem);
    }

	/// <summary>
	/// Detaches the handlers added in Awake and OpenShop. Manager events are touched only while
	/// GameManager still exists.
	/// </summary>
	private void OnDestroy () 
	{
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            ShopMgr shopMgr = gameMgr.Shop;
            shopMgr.BaseInfoChangedEvent -= OnBaseInfoChanged;
            shopMgr.OnShopInfoChangedEvent -= OnShopInfoChanged;
            shopMgr.ShopDiscountChangedEvent -= OnShopInfoChanged;
            shopMgr.OnShopItemChangeEvent -= OnShopItemChange;
            shopMgr.OnShopRefreshStateChangedEvent -= OnShopRefreshStateChanged;
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

            if (_isRegistShopRefreshTimeUpdateEvent)
            {
                gameMgr.Shop.OnShopRefreshTimeUpdateEvent -= OnShopRefreshTimeUpdate;
                _isRegistShopRefreshTimeUpdateEvent = false;
            }
        }
	}
	#endregion

	/// <summary>
	/// Maps an attribute to a currency only when that currency belongs to the shown shop. Gold and
	/// Soul both count for PuyuanShop. Gold while ArenaShop is shown stays None and is ignored.
	/// </summary>
	private void OnPlayerAttributeChanged(PlayerAttributeType attributeType, int changeValue)
	{
		if (_openClosePanel.IsOpened == false)
		{
			return;
		}
		CurrencyType currencyType = CurrencyType.None;
		if (attributeType == PlayerAttributeType.Gold && _shopType == ShopType.PuyuanShop) {
			currencyType = CurrencyType.Gold;
		} else if(attributeType == PlayerAttributeType.Soul && _shopType == ShopType.PuyuanShop){
			currencyType = CurrencyType.Soul;
		} else if(attributeType == PlayerAttributeType.ArenaPoint && _shopType == ShopType.ArenaShop){
			currencyType = CurrencyType.ArenaPoint;
		} else if(attributeType == PlayerAttributeType.Contribution && _shopType == ShopType.GangShop){
			currencyType = CurrencyType.GangContributePoint;
		} else if (attributeType == PlayerAttributeType.TrialPoint && _shopType == ShopType.SoulTrialShop){
			currencyType = CurrencyType.SoulTrialPoint;
		} else if (attributeType == PlayerAttributeType.RankPoint && _shopType == ShopType.RankingShop){
			currencyType = CurrencyType.RankPoint;
        } else if (attributeType == PlayerAttributeType.WorldBossPoint && _shopType == ShopType.WorldBossShop) {
            currencyType = CurrencyType.WorldBossPoint;
        }
		if (currencyType != CurrencyType.None) {
			OnCurrencyChange(currencyType);
		}
	}

    /// <summary>
    /// A null param opens the default shop. Otherwise param must be a boxed ShopType. If that shop
    /// is closed, the default shop is used instead, and if every shop is closed nothing opens.
    /// </summary>
    private void OnPanelStartOpen(object param) {
        UpdateShopState();
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        if (param == null) {
            ShopType shopType = shopMgr.GetDefaultOpenShop();
            OpenShop(shopType);
        } else {
            ShopType shopType = (ShopType)param;
            if (shopMgr.IsShopOpen(shopType) == false) {
                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("Open {0} shop, but it's not open", shopType));
                }
                shopType = shopMgr.GetDefaultOpenShop();
                if (shopType == ShopType.None) {
                    if (Global.DEBUG) {
                        Debug.LogWarning("all shop is closed");
                    }
                    return;
                }
            }
            OpenShop(shopType);
        }
    }

    /// <summary>
    /// Shows a tab only for shops that are currently open. It then re-lays the grid immediately and
    /// also flags it to re-lay again.
    /// </summary>
    private void UpdateShopState() {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        for (int i = 0; i < shopItems.Count; i++) {
            ShopTypeItem shopTypeItem = shopItems[i];
            shopTypeItem.gameObject.SetActive(shopMgr.IsShopOpen(shopTypeItem.shopType));
        }
        shopTypeGrid.Reposition();
        shopTypeGrid.repositionNow = true;
    }

    /// <summary>
    /// Called on panel open and by each tab's toggle. Setting a toggle to true fires ShopTypeItem's
    /// onChange, which calls OpenShop again. In that nested call the toggle is already on, so the
    /// loop skips it and the recursion ends.
    /// </summary>
    public void OpenShop(ShopType shopType) {
        _shopType = shopType;

        for (int i = 0; i < shopItems.Count; i++) {
            if (shopItems[i].shopType == shopType && shopItems[i].toggle.value == false) {
                shopItems[i].toggle.value = true;
                break;
            }
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        // With no cached info, a request is sent and the item list is drawn later by
        // OnShopInfoChanged. Currency and level objects below are switched right away either way.
        ShopInfo shopInfo = shopMgr.FindShopInfo(shopType);
        if (shopInfo == null) {
            shopMgr.ReqShopInfo(shopType);
        } else {
            UpdateShop(shopInfo);
        }
        for (int i = 0; i < shopCurrencyObjs.Count; i++)
        {
            ShopCurrencyObj obj = shopCurrencyObjs[i];
            obj.currencyObj.SetActive(obj.shopType == shopType);
        }

		puyuanShopLevelObj.SetActive(shopType == ShopType.PuyuanShop);

        // Repeated OpenShop calls, such as tab switches, must not stack duplicate timer handlers.
        if (!_isRegistShopRefreshTimeUpdateEvent) {
            shopMgr.OnShopRefreshTimeUpdateEvent += OnShopRefreshTimeUpdate;
            _isRegistShopRefreshTimeUpdateEvent = true;
        }
    }

	/// <summary>
	/// Stops the countdown updates while the panel is closing. OpenShop subscribes again on the
	/// next open.
	/// </summary>
	private void OnCloseStart()
	{
		if (_isRegistShopRefreshTimeUpdateEvent) {
			GameManager gameMgr = Singleton<GameManager>.Instance;
			gameMgr.Shop.OnShopRefreshTimeUpdateEvent -= OnShopRefreshTimeUpdate;
			_isRegistShopRefreshTimeUpdateEvent = false;
		}
	}

    /// <summary>
    /// Rewrites the countdown label from _curShop.RefreshCD on each timer tick.
    /// </summary>
    private void OnShopRefreshTimeUpdate() {
        if (_curShop == null) {
            return;
        }

        StringBuilder sb = Global.defaultStringBuilder;

        sb.Clear();
        refreshLab.text = string.Format(LanUtil.GetLanStr(3701), StringBuilderExtension.TimeToString2(_curShop.RefreshCD));
    }

    /// <summary>
    /// Redraws the shown shop only if its info is already cached.
    /// </summary>
    private void OnBaseInfoChanged() {
        if (_openClosePanel.IsOpened == false) {
            return;
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        ShopInfo shopInfo = shopMgr.FindShopInfo(_shopType);
        if (shopInfo != null) {
            UpdateShop(shopInfo);
        }
    }

    private void OnShopInfoChanged(ShopType type) {
        if (_openClosePanel.IsOpened == false) {
            return;
        }

        if (type != _shopType) {
            return;
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(_shopType);
        UpdateShop(shopInfo);
    }

    /// <summary>
    /// Updates a single item of the shown shop in place, without redrawing the whole list.
    /// </summary>
    private void OnShopItemChange(ShopType type, ShopItemInfo info) {
        if (_openClosePanel.IsOpened == false) {
            return;
        }
        if (type != _shopType) {
            return;
        }

        UpdateShopItem(info);
    }

    /// <summary>
    /// Also called directly from UpdateShop and OnCurrencyChange. It shows the free-refresh control
    /// with its remaining count when IsFreeRefresh is set. Otherwise it shows the card control with
    /// the owned count of the refresh item.
    /// </summary>
    private void OnShopRefreshStateChanged(ShopType type) {
        if (_openClosePanel.IsOpened == false) {
            return;
        }
        if (type != _shopType) {
            return;
        }

        if (_curShop != null) {
            if (_curShop.IsFreeRefresh) {
                freeRefreshObj.gameObject.SetActive(true);
                cardRefreshObj.gameObject.SetActive(false);
                freeRefreshTimesLab.text = _curShop.FreeRefreshTimes.ToString();
            } else {
                freeRefreshObj.gameObject.SetActive(false);
                cardRefreshObj.gameObject.SetActive(true);

                ItemInfo refreshItem = ShopMgr.GetRefreshShopItem(type);
                int refreshItemId = ShopMgr.GetRefreshShopItemId(type);
                int currentCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(refreshItemId);
                // Uses the refresh item's ItemId when GetRefreshShopItem returns one, and falls
                // back to the configured refresh item id otherwise.
                int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Shop, refreshItem != null ? refreshItem.ItemId : ShopMgr.GetRefreshShopItemId(type));
                ResourceConfig iconConfig = null;
                ResourceConfig.Resource iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out iconConfig);
                // If no resource config is found, the sprite keeps whatever atlas and name it had
                // before.
                if (iconConfig != null) {
                    refreshCardSpr.atlas = iconConfig.IconAtlas;
                    refreshCardSpr.spriteName = iconResource.iconSprite;
                }
                refreshCardNumLab.text = string.Format(LanUtil.GetLanStr(2306), currentCount);
                // The count turns to the not-enough colour at zero cards.
                refreshCardNumLab.color = SceneSingleton<ColorConfig>.Instance.GetColor(currentCount > 0 ? ColorConfig.ENOUGH_COLOR : ColorConfig.NOT_ENOUGH_COLOR);
            }
        }

    }

	/// <summary>
	/// Refreshes the refresh controls, then reapplies SetShopItem to every listed item. From
	/// OnPlayerAttributeChanged the condition below always holds, because that method passes only
	/// currencies paired with the shown shop.
	/// </summary>
	private void OnCurrencyChange(CurrencyType currencyType)
	{
		if (_curShop == null) {
			return;
		}
		OnShopRefreshStateChanged(_shopType);
		if (((currencyType == CurrencyType.Soul || currencyType == CurrencyType.Gold) && _shopType == ShopType.PuyuanShop) 
			|| (currencyType == CurrencyType.ArenaPoint && _shopType == ShopType.ArenaShop)
			|| (currencyType == CurrencyType.GangContributePoint && _shopType == ShopType.GangShop)
		    || (currencyType == CurrencyType.SoulTrialPoint && _shopType == ShopType.SoulTrialShop)
			|| (currencyType == CurrencyType.RankPoint && _shopType == ShopType.RankingShop)
            || (currencyType == CurrencyType.WorldBossPoint && _shopType == ShopType.WorldBossShop))
        {
			List<ShopItemInfo> curItemList = _curShop.ItemList;
			for (int i = 0; i < curItemList.Count; i++) {
				ShopItemInfo item = curItemList[i];
				UpdateShopItem(item);
			}
		}
	}
    /// <summary>
    /// Stores the shop, clears the PuyuanShop changed flag, closes any buy dialog, sizes the pool,
    /// binds the items, then sets the countdown, discount and refresh controls.
    /// </summary>
    private void UpdateShop(ShopInfo shop) {
        _curShop = shop;

        if (_shopType == ShopType.PuyuanShop) {
            Singleton<GameManager>.Instance.Shop.ClearPuyuanShopInfoChangedFlag();
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;

        if (uiMgr.IsPanelOpend(PanelType.BuyItemPanel)) {
            uiMgr.ClosePanel(PanelType.BuyItemPanel, false);
        }

        // Example: a pool of 1 (the template) and 6 items gives absCount 5, so 5 clones are made.
        // If the pool is already larger, no clones are made and the extras are hidden below.
        int absCount = Mathf.Abs(_shopItemIconList.Count - _curShop.ItemList.Count);

        if (_shopItemIconList.Count < _curShop.ItemList.Count) {
            Transform templateShopItemTF = templateShopItem.transform;
            Transform shopItemGridTF = shopItemGrid.transform;
            for (int i = 0; i < absCount; i++) {
                ShopItemIconInfo newItem = Instantiate(templateShopItem, templateShopItemTF.position, templateShopItemTF.rotation) as ShopItemIconInfo;
                Transform newItemTF = newItem.transform;
                // Parenting the clone under the grid can change its scale, so localScale is reset
                // to one.
                newItemTF.parent = shopItemGridTF;
                newItemTF.localScale = Vector3.one;
                newItemTF.localRotation = templateShopItemTF.localRotation;
                _shopItemIconList.Add(newItem);
            }
        }

        for (int i = 0; i < _shopItemIconList.Count; i++) {
            ShopItemIconInfo shopItemIconInfo = _shopItemIconList[i];
            if (i >= _curShop.ItemList.Count) {
                shopItemIconInfo.gameObject.SetActive(false);
            } else {
                ShopItemInfo shopItemInfo = _curShop.ItemList[i];
                shopItemIconInfo.gameObject.SetActive(true);
                // The index name is the key the grid's alphabetic sorting orders by.
                shopItemIconInfo.name = i.ToString();
                shopItemIconInfo.SetShopItem(_shopType, shopItemInfo);
            }
        }
        shopItemGrid.Reposition();

        refreshLab.text = string.Format(LanUtil.GetLanStr(44), StringBuilderExtension.TimeToString2(_curShop.RefreshCD));

        // A value of 10000 or more hides the badge. Below that, the value is scaled by 10^-3: 8500
        // becomes 8.5 and 9000 becomes 9.
        if (_curShop.DiscountNum >= (int)(Mathf.Pow(10f, 4f))) {
            discountSpr.gameObject.SetActive(false);
        } else {
            discountSpr.gameObject.SetActive(true);
            discountText.text = string.Format(LanUtil.GetLanStr(3706), (_curShop.DiscountNum * Mathf.Pow(10f, -4f) * 10f).ToString("G7"));
        }

        OnShopRefreshStateChanged(_shopType);
    }

    /// <summary>
    /// Finds the icon whose Index equals the item's Index. If no icon matches, nothing changes.
    /// </summary>
    private void UpdateShopItem(ShopItemInfo shopItemInfo) {
        for (int i = 0; i < _shopItemIconList.Count; i++) {
            ShopItemIconInfo shopItemIconInfo = _shopItemIconList[i];
            if (shopItemIconInfo.Index == shopItemInfo.Index) {
                shopItemIconInfo.SetShopItem(_shopType, shopItemInfo);
                break;
            }
        }
    }

    //强制刷新商店
    public void ForceRefreshShop() {
        // Checks run in order. A free refresh is requested at once. Next, a RefreshCD of 60 or
        // less shows a tip. Next, when soul refresh is disabled, an item check runs. Otherwise a
        // soul check runs, which leads to the recharge notice on failure.
        if (_curShop == null) {
            return;
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;

        if (_curShop.IsFreeRefresh) {
            //如果当前刷新次数有刷新次数，则直接刷新
            shopMgr.ReqRefreshShop(_shopType);
            return;
        }

        if (_curShop.RefreshCD <= (float)60) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3707), null);
            return;
        }

        if (_curShop.IsEnableSoulRefresh == false) {
            if (shopMgr.CanForceRefreshShop(_shopType, RefreshShopType.Item)) {
                shopMgr.ReqRefreshShop(_shopType);
            } else {
                // The failure message depends on the shop type. ArenaShop and SoulTrialShop share
                // one text, and shops not listed use the last text.
                string str = string.Empty;
                if (_shopType == ShopType.PuyuanShop)
                {
					str = LanUtil.GetLanStr(6527);
                }
                else if (_shopType == ShopType.ArenaShop || _shopType == ShopType.SoulTrialShop)
                {
					str = LanUtil.GetLanStr(6528);
				} else if (_shopType == ShopType.RankingShop) {
					str = LanUtil.GetLanStr(6571);
				} else if (_shopType == ShopType.WorldBossShop) {
                    str = LanUtil.GetLanStr(101238);
                } else
                {
					str = LanUtil.GetLanStr(6529);
				}
                Singleton<AlertMgr>.Instance.OpenSimpleTips(str, null);
                return;
            }
        } else {
            if (shopMgr.CanForceRefreshShop(_shopType, RefreshShopType.None)) {
                shopMgr.ReqRefreshShop(_shopType);
            } else {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
    }

    public void OnOpenMainPanel() {
        MainSceneUIManager sceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneMgr != null) {
            sceneMgr.ClosePanel(PanelType.ShopPanel);
        }
    }

    /// <summary>
    /// If there is a previous panel, this panel closes and that panel reopens. Otherwise the main
    /// scene manager closes the shop panel.
    /// </summary>
    public void OnBack() {
        if (_openClosePanel.PrePanel != null) {
            _openClosePanel.Close(false);
            Singleton<UIManager>.Instance.OpenPrePanel(_openClosePanel, false, null);
        } else {
            OnOpenMainPanel();
        }
    }

    /// <summary>
    /// A NotExist result returns silently, and SellOut shows the shop's sold-out text. Every other
    /// result opens the buy dialog tagged SystemType.PuyuanShop, with the real shop type carried in
    /// BuyItemInfo.
    /// </summary>
    public void BuyItem(ShopItemInfo itemInfo) {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        CheckBuyResult checkBuyResult = shopMgr.CanBuyItem(_shopType, itemInfo.Index);
        if (checkBuyResult == CheckBuyResult.NotExist)
        {
            return;
        }
        else if (checkBuyResult == CheckBuyResult.SellOut)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(ShopMgr.GetSellOutNoticeText(_shopType)), null);
            return;
        }
        Singleton<UIManager>.Instance.OpenPanel(PanelType.BuyItemPanel, false, new BuyItemInfo(SystemType.PuyuanShop, itemInfo.ShopItemId, itemInfo.Index, _shopType), null);
    }

    /// <summary>
    /// Applies only the RefreshCD guard before requesting a refresh. No count or currency check is
    /// made here.
    /// </summary>
    private void OnFreeRefreshShop() {
        if (_curShop == null) {
            return;
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;

        if (_curShop.RefreshCD <= (float)60) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3707), null);
            return;
        } else {
            shopMgr.ReqRefreshShop(_shopType);
        }
    }

    /// <summary>
    /// Follows the same item check as ForceRefreshShop, but shows one fixed message whatever the
    /// shop type.
    /// </summary>
    private void OnCardRefreshShop() {
        if (_curShop == null) {
            return;
        }

        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;

        if (_curShop.RefreshCD <= (float)60) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3707), null);
            return;
        }

        if (shopMgr.CanForceRefreshShop(_shopType, RefreshShopType.Item)) {
            shopMgr.ReqRefreshShop(_shopType);
        } else {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(6571), null);
            return;
        }
    }
}
