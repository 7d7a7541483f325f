/*
 * Runs the special shop screen. Rows are cloned from a hidden template, reused between refreshes
 * and named by list index, so the custom sort keeps manager order. Opening redraws everything and
 * subscribes to the close countdown tick; closing or destroying unsubscribes, guarded by
 * _isRegistTime. Shop refreshes, item changes, Soul attribute changes and the shop being locked
 * update the screen only while it is open. Buying checks with SpecialShopMgr first and opens the
 * buy panel, or a shop-closed notice that closes this panel and the buy panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialShopPanel : MonoBehaviour
{
    public UIButton shopItemPreviewBtn;
    public UIButton refreshBtn;              //刷新的Button 
    public UILabel refreshLab;               //刷新Label
    public UILabel closeTimeLab;             //下次关闭的时间Label

    public UIGrid uIGrid;
    public SpecialShopItemIconInfo templateShopItem;

    public OpenClosePanel previewPanel;

    /// <summary>
    /// This list only grows. Rows beyond the current item count are hidden, not destroyed.
    /// </summary>
    private List<SpecialShopItemIconInfo> _shopItemIconList;

    private OpenClosePanel _openClose;

    /// <summary>
    /// True only while subscribed to the countdown tick, so the handler is never removed twice.
    /// </summary>
    private bool _isRegistTime;

    void Awake()
    {
        if (shopItemPreviewBtn == null || refreshBtn == null || refreshLab == null || closeTimeLab == null ||
            uIGrid == null || templateShopItem == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialShopPanel bind error");
            return;
        }

        // The grid sorts through SortItem by numeric name, because rows are named by their index.
        uIGrid.sorting = UIGrid.Sorting.Custom;
        uIGrid.onCustomSort = SortItem;

        _shopItemIconList = new List<SpecialShopItemIconInfo>();
        // The template stays hidden. Only its clones are shown.
        templateShopItem.gameObject.SetActive(false);

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;

        EventDelegate.Add(shopItemPreviewBtn.onClick, OnOpenPreviewPanel);
        EventDelegate.Add(refreshBtn.onClick, OnRefreshShop);

        GameManager game = GameManager.Instance;
        SpecialShopMgr specialShopMgr = game.SpecialShopMgr;
        specialShopMgr.OnShopRefreshEvent += OnShopRefresh;
        specialShopMgr.OnShopItemChangeEvent += OnShopItemChange;
        // Soul changes are followed because they change which prices and the refresh label are
        // colored as affordable.
        game.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        game.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;

        //初始化重置价格文字
        InitRefreshPriceLab();
    }

    void OnDestroy()
    {
        GameManager game = GameManager.Instance;
        if (game != null)
        {
            game.SpecialShopMgr.OnShopRefreshEvent -= OnShopRefresh;
            game.SpecialShopMgr.OnShopItemChangeEvent -= OnShopItemChange;
            game.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            game.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;

            if (_isRegistTime)
            {
                // Also drops the tick subscription if the panel is destroyed while still open.
                game.SpecialShopMgr.OnShopCloseCountDownTickEvent -= OnShopCloseCountDownTick;
                _isRegistTime = false;
            }
        }
    }

    //初始化价格数值
    void InitRefreshPriceLab()
    {
        SpecialStoreSetting specialStoreConfig = ConfigManager.Instance.SpecialStoreSetting.GetConfigById(1);
        refreshLab.text = string.Format(LanUtil.GetLanStr(2306), specialStoreConfig.RefreshPrice);
    }

    void OnPanelStartOpen(object param)
    {
        // Redraws before subscribing, so the countdown label is correct before the first tick
        // arrives.
        UpdateShopInfo();

        //去注册时间变化
        GameManager game = GameManager.Instance;
        game.SpecialShopMgr.OnShopCloseCountDownTickEvent += OnShopCloseCountDownTick;
        _isRegistTime = true;
    }

    void OnPanelStartClose()
    {
        //去注销时间变化
        if (_isRegistTime)
        {
            GameManager game = GameManager.Instance;
            game.SpecialShopMgr.OnShopCloseCountDownTickEvent -= OnShopCloseCountDownTick;
            _isRegistTime = false;
        }
    }

    void OnShopRefresh()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateShopInfo();
    }

    void OnShopItemChange(ShopItemInfo shopItemInfo)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        for (int i = 0; i < _shopItemIconList.Count; i++)
        {
            SpecialShopItemIconInfo specialShopItemIcon = _shopItemIconList[i];
            // Rows are matched by shop Index, not by list position. Only the first match is
            // updated, and an item with no matching row changes nothing.
            if (specialShopItemIcon.Index == shopItemInfo.Index)
            {
                specialShopItemIcon.SetShopItem(shopItemInfo);
                break;
            }
        }
    }

    void OnPlayerAttributeChanged(PlayerAttributeType attributeType, int changeValue)
    {
        if (!_openClose.IsOpened || attributeType != PlayerAttributeType.Soul)
        {
            return;
        }

        UpdateShopInfo();
    }

    //系统解锁
    void OnSystemUnlockStateChanged(SystemType type, bool isOpen, int offset)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // Reacts only to the special shop being locked; other systems and unlocks are ignored.
        if (type == SystemType.SpecialShop && !isOpen)
        {
            NoticeShopClose();
        }
    }

    void OnShopCloseCountDownTick()
    {
        //时间倒数
        UpdateCloseCountDown();
    }

    void OnOpenPreviewPanel()
    {
        previewPanel.Open(false, null, null);
    }

    void OnRefreshShop()
    {
        SpecialShopMgr specialShopMgr = GameManager.Instance.SpecialShopMgr;
        bool succ = specialShopMgr.RefreshShop();
        // A false result from RefreshShop leads to the soul recharge prompt.
        if (!succ)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }

    //更新商品信息
    void UpdateShopInfo()
    {
        //刷新商品数据
        UpdateShopItem();

        UpdateRefreshState();

        //刷新商店关闭倒数
        UpdateCloseCountDown();
    }

    //刷新商品数据
    void UpdateShopItem()
    {
        SpecialShopMgr specialShopMgr = GameManager.Instance.SpecialShopMgr;
        List<ShopItemInfo> shopItemList = specialShopMgr.ShopItemList;
        // Example: 3 rows and 5 items clone 2 new rows. If 4 items come later, the fifth row is
        // hidden.
        if (_shopItemIconList.Count < shopItemList.Count)
        {
            int addCount = shopItemList.Count - _shopItemIconList.Count;

            Transform templeteTrans = templateShopItem.transform;
            Transform templeteParent = uIGrid.transform;
            for (int i = 0; i < addCount; i++)
            {
                var shopItem = GameObject.Instantiate(templateShopItem,
                    templeteTrans.position, templeteTrans.rotation) as SpecialShopItemIconInfo;
                Transform shopItemTrans = shopItem.transform;
                shopItemTrans.parent = templeteParent;
                // The scale is reset to one after reparenting under the grid.
                shopItemTrans.localScale = Vector3.one;
                shopItemTrans.localRotation = templeteTrans.localRotation;

                _shopItemIconList.Add(shopItem);
            }
        }

        for (int i = 0; i < _shopItemIconList.Count; i++)
        {
            SpecialShopItemIconInfo templateInfo = _shopItemIconList[i];
            if (i >= shopItemList.Count)
            {
                templateInfo.gameObject.SetActive(false);
                continue;
            }

            templateInfo.gameObject.SetActive(true);
            templateInfo.SetShopItem(shopItemList[i]);
            // The index name is what SortItem parses, so grid order matches ShopItemList order.
            templateInfo.name = i.ToString();
        }

        uIGrid.Reposition();
    }

    //刷新重制按钮
    void UpdateRefreshState()
    {
        SpecialShopMgr specialShopMgr = GameManager.Instance.SpecialShopMgr;
        bool canRefresh = specialShopMgr.CanRefreshShop();
        // Index 13 means the refresh is available and 14 means it is not, matching the item price
        // colors.
        int colorIndex = canRefresh ? 13 : 14;
        refreshLab.color = ColorConfig.Instance.GetColor(colorIndex);
    }

    void UpdateCloseCountDown()
    {
        SpecialShopMgr specialShopMgr = GameManager.Instance.SpecialShopMgr;
        closeTimeLab.text = string.Format(LanUtil.GetLanStr(3736), StringBuilderExtension.TimeToString2(specialShopMgr.CloseCountDown));
    }

    void NoticeShopClose()
    {
        // The yes panel's callback closes the shop whatever the answer.
        AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3737), OnCloseShopPanel, null);
    }

    void OnCloseShopPanel(bool yesOrNo)
    {
        UIManager uiMgr = UIManager.Instance;
        // The buy panel is closed first, so it does not remain over the main panel.
        if (uiMgr.IsPanelOpend(PanelType.BuyItemPanel))
        {
            uiMgr.ClosePanel(PanelType.BuyItemPanel, false);
        }

        // The shop is an exclusive system: the city's main panel opens again, as BackOrMainsSelect.OnOpenMainPanel does.
        _openClose.Close(false);
        MainSceneUIManager mainSceneUIMgr = MainSceneUIManager.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.OpenMainPanel();
        }
    }

    public void BuyShopItem(ShopItemInfo shopItem)
    {
        SpecialShopMgr specialShopMgr = GameManager.Instance.SpecialShopMgr;
        CheckBuyResult result = specialShopMgr.CanBuyShopItem(shopItem);
        // NotOpen shows the closed notice and SellOut does nothing. Any other result opens the buy
        // panel with the shop item id and index.
        if (result == CheckBuyResult.NotOpen)
        {
            NoticeShopClose();
        }
        else if (result == CheckBuyResult.SellOut)
        {
        }
        else
        {
            BuyItemInfo buyInfo = new BuyItemInfo(SystemType.SpecialShop, shopItem.ShopItemId, shopItem.Index);
            UIManager.Instance.OpenPanel(PanelType.BuyItemPanel, false, buyInfo, null);
        }
    }

    static int SortItem(Transform a, Transform b)
    {
        // Names must be integer strings, which UpdateShopItem ensures. Parsing makes "2" sort
        // before "10", which a string comparison would not.
        int nameA = Convert.ToInt32(a.name);
        int nameB = Convert.ToInt32(b.name);
        return nameA.CompareTo(nameB);
    }
}
