/*
 * Shows the player's bag as rows of items filtered by one item base type, chosen by five tab
 * toggles. Rows are ItemGroup components pooled by a wrap content. Each row receives the whole
 * filtered list and its row index, and MaxIndex is set from the number of rows the list needs.
 * Opening the panel, changing tabs, and count changes that empty or create a slot all rebuild the
 * list through UpdateItems; other count changes patch only the row holding the item. Reward and
 * item-use error events from the item manager open the reward panel or an alert, but only while
 * the bag is open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BagPanel : MonoBehaviour
{
    /// <summary>
    /// Items per row: UpdateItems divides the item count by it, and each ItemGroup receives it when
    /// filled.
    /// </summary>
    public const int MAX_ROW = 5;

    public UIWrapContent wrapItemGroup;
    public UIButton btnClose;
    public UIScrollView scrollView;
    public UIToggle soulChipToggle;
    public UIToggle breachToggle;
    public UIToggle foodMaterialsToggle;         
    public UIToggle fashionToggle;
    public UIToggle otherToggle;

    private OpenClosePanel _openClosePanel;
    private List<ItemGroup> _bagItemGroupList = new List<ItemGroup>();
    /// <summary>
    /// Starts as SoulPiece, the type the first toggle selects in Start, so that first toggle change
    /// finds no difference and does not rebuild.
    /// </summary>
    private ItemBaseType _currentFilterType = ItemBaseType.SoulPiece;

    void Awake()
    {
        if (btnClose == null
            || wrapItemGroup == null
            || soulChipToggle == null
            || breachToggle == null
            || foodMaterialsToggle == null
            || fashionToggle == null
            || otherToggle == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        // Init subscribes the wrap content events that OnDestroy removes, and it is skipped
        // entirely when a binding is missing.
        Init();

        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Component Error: OpenClosePanel should be added.");
            }
            return;
        }
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        ItemManager itemManager = Singleton<GameManager>.Instance.ItemMgr;
        itemManager.OnItemInfoChangedEvent += OnItemInfoChanged;
        itemManager.OnGetRewardEvent += OnGetReward;
        Singleton<GameManager>.Instance.ItemMgr.OnErrorEvent += OnUseResError;
    }

    void Start()
    {
        //Default select the first item.
        soulChipToggle.value = true;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            ItemManager itemManager = gameManager.ItemMgr;
            itemManager.OnItemInfoChangedEvent -= OnItemInfoChanged;
            itemManager.OnGetRewardEvent -= OnGetReward;
            itemManager.OnErrorEvent -= OnUseResError;
        }

        if (wrapItemGroup != null)
        {
            wrapItemGroup.onInitializeItem -= OnUpdateItem;
            wrapItemGroup.OnInitItemList -= OnInitItemList;
            wrapItemGroup.OnAddItemEvent -= OnAddItem;
        }
    }

    void Init()
    {
        EventDelegate.Add(btnClose.onClick, OnOpenMainPanel);
        EventDelegate.Add(soulChipToggle.onChange, OnChangeTag);
        EventDelegate.Add(breachToggle.onChange, OnChangeTag);
        EventDelegate.Add(foodMaterialsToggle.onChange, OnChangeTag);
        EventDelegate.Add(fashionToggle.onChange, OnChangeTag);
        EventDelegate.Add(otherToggle.onChange, OnChangeTag);
        
        wrapItemGroup.onInitializeItem += OnUpdateItem;
        wrapItemGroup.OnInitItemList += OnInitItemList;
        wrapItemGroup.OnAddItemEvent += OnAddItem;
    }

    /// <summary>
    /// Fetches the filtered list again on every row draw and passes the whole list, the row number
    /// realIndex, and MAX_ROW to the pooled row picked by wrapIndex.
    /// </summary>
    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var ownItems = Singleton<GameManager>.Instance.ItemMgr.GetItemListByType(_currentFilterType);
        _bagItemGroupList[wrapIndex].Init(ownItems, realIndex, MAX_ROW);
    }

    /// <summary>
    /// Kept in the same order as the wrap content's ItemList so that wrapIndex selects the matching
    /// ItemGroup; OnAddItem appends rows created later.
    /// </summary>
    void OnInitItemList()
    {
        _bagItemGroupList.Clear();
        List<Transform> items = wrapItemGroup.ItemList;
        for (int i = 0; i < items.Count; ++i)
        {
            Transform item = items[i];
            ItemGroup itemGroup = item.GetComponent<ItemGroup>();
            _bagItemGroupList.Add(itemGroup);
        }
    }

    void OnAddItem(Transform item)
    {
        ItemGroup itemGroup = item.GetComponent<ItemGroup>();
        _bagItemGroupList.Add(itemGroup);
    }

    /// <summary>
    /// The rebuild runs only when the resolved type differs, so notifications that leave the same
    /// tab selected do nothing.
    /// </summary>
    void OnChangeTag()
    {
        ItemBaseType type = CheckSelectTag();

        if (_currentFilterType != type)
        {
            _currentFilterType = type;
            UpdateItems();
        }
    }

    /// <summary>
    /// The toggles are checked in this order and the first one found on wins; when none of the
    /// first four is on, including when otherToggle is, the type is Normal.
    /// </summary>
    ItemBaseType CheckSelectTag()
    {
        if (soulChipToggle.value)
        {
            return ItemBaseType.SoulPiece;
        }
        if (breachToggle.value)
        {
            return ItemBaseType.Strengthen;
        }
        if (foodMaterialsToggle.value)
        {
            return ItemBaseType.Food;
        }
        if (fashionToggle.value)
        {
            return ItemBaseType.Fashion;
        }
        return ItemBaseType.Normal;
    }

    /// <summary>
    /// Row count is (count - 1) / MAX_ROW + 1 with integer division. 12 items give 11 / 5 + 1 = 3
    /// rows and MaxIndex 2, and 5 items give 1 row. 0 items give -1 / 5 = 0 under C# truncation, so
    /// there is still one row, with MaxIndex 0.
    /// </summary>
    void UpdateItems()
    {
        ItemManager itemManager = Singleton<GameManager>.Instance.ItemMgr;

        List<ItemInfo> ownItems = itemManager.GetItemListByType(_currentFilterType);
        int newMaxIndex = (ownItems.Count - 1) / MAX_ROW + 1;

        // When the row count is unchanged, the existing rows are redrawn in place through
        // ForceUpdateItemList; otherwise only the new MaxIndex is assigned.
        if (wrapItemGroup.MaxIndex == newMaxIndex - 1)
        {
            wrapItemGroup.ForceUpdateItemList();
            return;
        }

        wrapItemGroup.MaxIndex = newMaxIndex - 1;
    }

    public void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.BagPanel);
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateItems();
    }

    /// <summary>
    /// Changes to items of another tab's type are ignored, and so are all changes while the bag is
    /// closed; the next opening rebuilds the list through OnPanelOpenStart anyway.
    /// </summary>
    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);
        ItemBaseType itemFilterType = (ItemBaseType) itemConfig.ItemBaseType;
        if (_currentFilterType != itemFilterType)
        {
            return;
        }

        // When an item runs out or first appears its slot must go away or be added and the later
        // items shift, so the whole list is rebuilt; other count changes only patch the one row
        // holding the item.
        if (item.ItemCount == 0 || oldCount == 0)
        {
            UpdateItems();
            return;
        }

        UpdateItemGroup(item.ItemId, item.ItemCount);
    }

    /// <summary>
    /// Stops at the first row whose UpdateItem reports it handled the id; when no row does, nothing
    /// changes.
    /// </summary>
    void UpdateItemGroup(int itemId, int itemCount)
    {
        for (int i = 0; i < _bagItemGroupList.Count; i++)
        {
            if(_bagItemGroupList[i].UpdateItem(itemId, itemCount))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Acts only when the bag is open and the reward panel exists with a RewardPanel component; the
    /// panel is opened before it is filled.
    /// </summary>
    private void OnGetReward(List<ItemInfo> rewardList)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var rewardPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (rewardPanel == null)
        {
            return;
        }

        RewardPanel panel = rewardPanel.GetComponent<RewardPanel>();
        if (panel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return;
        }

        rewardPanel.Open();
        panel.UpdateReward(rewardList);
    }

    /// <summary>
    /// Each listed item error opens a yes-only alert with its own localized text. Other error ids
    /// show nothing, and so do all errors while the bag is closed.
    /// </summary>
    private void OnUseResError(int errorId)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        MessageError err = (MessageError)errorId;
        if (err == MessageError.ITEM_NOT_IN_BAG)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159969));
        }
        else if (err == MessageError.ITEM_NUM_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159970));
        }
        else if (err == MessageError.ITEM_NUM_NOT_ENOUGH)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159971));
        }
        else if (err == MessageError.ITEM_OVERDUE)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159972));
        }
        else if (err == MessageError.ITEM_CONFIG_NOT_FOUND)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159973));
        }
        else if (err == MessageError.ITEM_CAN_NOT_BE_USED)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159974));
        }
        else if (err == MessageError.ITEM_CAN_NOT_BE_USED_BY_MULTI)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159975));
        }
        else if (err == MessageError.ITEM_CHEST_CONFIG_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159976));
        }
        else if (err == MessageError.ITEM_NUM_LIMIT)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159977));
        }
    }
}
