/*
 * Item tips panel that, when opened with an ItemTipsParam, shows the item's icon, name,
 * description, held count, remaining validity and one link button per drop source. Drop sources
 * are sorted by a chain of comparers: unlocked before locked, then recommended, then high
 * probability, then level links before others, with levels ordered by unlock state and id. Link
 * buttons come from a pool seeded from the grid's existing children and grown by cloning the
 * template. Clicking a link opens the target system and closes the panel when that system is
 * unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemTipsPanel : MonoBehaviour
{
    public UILabel labItemName;
    public UILabel labDesc;
    public ItemIconInfo itemIcon;
    public UILabel labItemNum;
    public UIScrollView scrollView;
    public UIGrid gridLink;
    public TipsLinkItem linkTemplate;
    public UILabel labelTimeRemain;

    /// <summary>
    /// Pool of link buttons, each subscribed to OnLinkClick once when found or created. Entries
    /// past the current drop count are hidden, not destroyed.
    /// </summary>
    private List<TipsLinkItem> _levelBtnList;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Reused sort buffer, so item.DropLink itself keeps its config order.
    /// </summary>
    private List<TargetSystem> _cacheTargetList = new List<TargetSystem>();

    void Awake()
    {
        if (labItemName == null || labDesc == null || itemIcon == null || gridLink == null || linkTemplate == null || scrollView == null)
        {
            if (Global.DEBUG) Debug.LogError("(ItemTipsPanel)Bind Error: bind objects can not be null.");
        }

        Init();

        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null && Global.DEBUG)
        {
            Debug.LogError("(ItemTipsPanel)Component Error: OpenClosePanel should be added.");
        }
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    void OnPanelOpenStart(object param)
    {
        // Without a param the id stays -1, and the method returns early unless a config exists for
        // that id.
        int itemId = -1;
        int validity = 0;
        if (param != null)
        {
            ItemTipsParam tipsPara = (ItemTipsParam)param;
            itemId = tipsPara.itemId;
            validity = tipsPara.validity;
        }
        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        if (item == null) return;

        if (labelTimeRemain != null)
        {
            // Hidden first so a timer from a previous item does not remain; UpdatePanel shows it
            // again only for a positive validity.
            labelTimeRemain.gameObject.SetActive(false);
        }

        UpdatePanel(itemId, validity);
        // Scrolls back to the start for the new content.
        scrollView.ResetPosition();
    }

    void Init()
    {
        _levelBtnList = new List<TipsLinkItem>();
        gridLink.GetComponentsInChildren(_levelBtnList);
        for (int i = 0; i < _levelBtnList.Count; ++i)
        {
            TipsLinkItem btn = _levelBtnList[i];
            btn.OnLinkClick += OnLinkClick;
            btn.gameObject.SetActive(false);
        }
        // With sorting off, Reposition does not reorder the buttons by any key of its own.
        gridLink.sorting = UIGrid.Sorting.None;
    }

    void UpdatePanel(int itemId, int validity)
    {
        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        itemIcon.SetItemEx(itemId);

        labItemName.text = LanUtil.GetLanStr(item.ItemName);
        labDesc.text = ItemManager.GetItemDescription(itemId, item.ItemDescribe);

        ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
        ItemInfo itemData = itemMgr.GetItemInfo(itemId);
        // The held count comes from ItemMgr only and is 0 when the item is not held.
        if (itemData != null) labItemNum.text = itemData.ItemCount.ToString();
        else labItemNum.text = "0";

        if (validity > 0 && labelTimeRemain != null)
        {
            labelTimeRemain.gameObject.SetActive(true);
            labelTimeRemain.text = string.Format(LanUtil.GetLanStr(129516), StringBuilderExtension.GetTimeFormat3(validity));
        }

        ResetLevelBtns(item);
    }

    static int SortLink(TargetSystem a, TargetSystem b)
    {
        bool unlockA = MainSceneUIManager.IsSystemUnlock((SystemType)a.systemType, a.param1);
        bool unlockB = MainSceneUIManager.IsSystemUnlock((SystemType)b.systemType, b.param1);
        // If a is locked and b is unlocked the result is 1, so b goes first. When both share a
        // lock state, the tie goes to SortRecommend.
        if (unlockA && unlockB)
        {
            return SortRecommend(a, b);
        }
        else if (unlockA || unlockB)
        {
            return unlockA && !unlockB ? -1 : 1;
        }
        else
        {
            return SortRecommend(a, b);
        }
    }

    static int SortRecommend(TargetSystem a, TargetSystem b)
    {
        // param3 is 1 for recommended and 2 for high probability, the same values TipsLinkItem
        // uses for its badges.
        bool recommendA = a.param3 == 1;
        bool recommendB = b.param3 == 1;
        if (recommendA && recommendB)
        {
            return SortItem(a, b);
        }
        else if (recommendA || recommendB)
        {
            return recommendA ? -1 : 1;
        }
        else
        {
            return SortHighProbability(a, b);
        }
    }

    static int SortHighProbability(TargetSystem a, TargetSystem b)
    {
        // Reached only when neither link is recommended: high-probability links go first, so
        // param3 values of 2 against 0 return -1.
        bool highA = a.param3 == 2;
        bool highB = b.param3 == 2;
        if (highA && highB)
        {
            return SortItem(a, b);
        }
        else if (highA || highB)
        {
            return highA ? -1 : 1;
        }
        else
        {
            return SortItem(a, b);
        }
    }

    static int SortItem(TargetSystem a, TargetSystem b)
    {
        SystemType typeA = (SystemType)a.systemType;
        SystemType typeB = (SystemType)b.systemType;
        // Level links come before other systems, and two non-level links compare equal.
        if (typeA == SystemType.Levels && typeB == SystemType.Levels)
        {
            return SortLevel(a.param1, b.param1);
        }
        else if (typeA == SystemType.Levels || typeB == SystemType.Levels)
        {
            return typeA == SystemType.Levels ? -1 : 1;
        }
        else
        {
            return 0;
        }
    }

    static int SortLevel(int a, int b)
    {
        bool unlockA = MainSceneUIManager.IsLevelUnlocked(a);
        bool unlockB = MainSceneUIManager.IsLevelUnlocked(b);
        // Unlocked levels come first, then ascending id within each group, so an unlocked 205
        // sorts before a locked 101.
        if (unlockA && unlockB)
        {
            return a < b ? -1 : 1;
        }
        else if (unlockA || unlockB)
        {
            return unlockA && !unlockB ? -1 : 1;
        }
        else
        {
            return a < b ? -1 : 1;
        }
    }

    void ResetLevelBtns(ItemConfig item)
    {
        _cacheTargetList.Clear();
        TipsLinkItem dropItem = null;
        int i = 0;
        TargetSystem[] dropSystems = item.DropLink;
        if (dropSystems.Length > 0)
        {
            //Sort
            _cacheTargetList.AddRange(dropSystems);
            _cacheTargetList.Sort(SortLink);

            int count = _cacheTargetList.Count;
            for (; i < count; ++i)
            {
                TargetSystem target = _cacheTargetList[i];

                // Reuses pooled button i when it exists. Otherwise the template is cloned under
                // the same parent with its scale, and the clone joins the pool with the click
                // handler.
                if (i < _levelBtnList.Count)
                {
                    dropItem = _levelBtnList[i];
                }
                else
                {
                    Transform t = linkTemplate.transform;
                    dropItem = Instantiate(linkTemplate, t.position, t.rotation) as TipsLinkItem;
                    dropItem.transform.parent = t.parent;
                    dropItem.transform.localScale = t.localScale;
                    _levelBtnList.Add(dropItem);
                    dropItem.OnLinkClick += OnLinkClick;
                }
                dropItem.UpdateDropBtn(target);
                dropItem.gameObject.SetActive(true);
            }
        }
        // i continues from the last shown index, so only leftover pool entries are hidden; with no
        // drop links, every button is hidden.
        for (; i < _levelBtnList.Count; ++i)
        {
            _levelBtnList[i].gameObject.SetActive(false);
        }
        gridLink.Reposition();
    }

    void OnLinkClick(TargetSystem target)
    {
        MainSceneUIManager mainUI = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUI != null)
        {
            SystemType sysType = (SystemType)target.systemType;
            // Closes only for unlocked targets, so a locked link leaves the tips open while the
            // target is still passed to OpenTargetSystemEx.
            if (MainSceneUIManager.IsSystemUnlock(sysType, target.param1))
            {
                CloseSelf();
            }
            mainUI.OpenTargetSystemEx(target);
        }
    }

    public void CloseSelf()
    {
        _openClosePanel.Close(false);
    }
}
