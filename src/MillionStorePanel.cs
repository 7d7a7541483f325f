/*
 * Shows the million store's selling list in a recycled wrap grid, with each row object holding up
 * to MAX_ROW entries. The wrap content reports its row objects through OnInitItemList and
 * OnAddItem, which subscribe each row's exchange event. OnUpdateItem then fills a row from its
 * wrap index and real index. Opening the panel, or the store manager reporting new info while the
 * panel is open, recomputes the row count. Choosing an entry opens the buy panel for that store
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MillionStorePanel : MonoBehaviour {
    /// <summary>
    /// Number of selling entries per row object; it also sets the row count in UpdateStoreInfo.
    /// </summary>
    public const int MAX_ROW = 2;

    public UIWrapContent wrapItemGroup;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Filled in the order the wrap content reports its rows; OnUpdateItem indexes it by wrap
    /// index.
    /// </summary>
    private List<MillionItemGroup> _itemList = new List<MillionItemGroup>();

    private void Awake() {
        if (wrapItemGroup == null && Global.DEBUG) {
            Debug.LogError("MillionStorePanel component not bind!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MillionLuckMgr.InitInfoEvent += OnInitInfo;
        gameMgr.MillionLuckMgr.InitStoreEvent += OnInitStore;

        wrapItemGroup.onInitializeItem += OnUpdateItem;
        wrapItemGroup.OnInitItemList += OnInitItemList;
        wrapItemGroup.OnAddItemEvent += OnAddItem;
    }

    private void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.MillionLuckMgr.InitInfoEvent -= OnInitInfo;
            gameMgr.MillionLuckMgr.InitStoreEvent -= OnInitStore;
        }

        // Removes the exchange handler that OnInitItemList or OnAddItem added to each row group.
        for (int i = 0; i < _itemList.Count; ++i)
        {
            _itemList[i].ExchangeEvent -= OnExchange;
        }

        if(wrapItemGroup != null)
        {
            wrapItemGroup.onInitializeItem -= OnUpdateItem;
            wrapItemGroup.OnInitItemList -= OnInitItemList;
            wrapItemGroup.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // if store panel is closed, should not init item
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        List<int> sellingList = Singleton<GameManager>.Instance.MillionLuckMgr.SellingList;
        _itemList[wrapIndex].Init(sellingList, realIndex, MAX_ROW);
    }

    private void OnInitItemList()
    {
        // Clearing first keeps the list matching the wrap content's current rows rather than
        // holding groups from an earlier list.
        _itemList.Clear();

        List<Transform> itemList = wrapItemGroup.ItemList;
        for(int i=0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            MillionItemGroup group = item.GetComponent<MillionItemGroup>();
            group.ExchangeEvent += OnExchange;
            _itemList.Add(group);
        }
    }

    private void OnAddItem(Transform item)
    {
        MillionItemGroup group = item.GetComponent<MillionItemGroup>();
        group.ExchangeEvent += OnExchange;
        _itemList.Add(group);
    }

    private void OnOpenStart(object param) {
        UpdateStoreInfo();
    }

    private void OnInitInfo() {
        // only update if ui is opening
        if (!_openClosePanel.IsOpened) {
            return;
        }

        UpdateStoreInfo();
    }

    private void OnInitStore() {
        // only update if ui is opening
        if (!_openClosePanel.IsOpened) {
            return;
        }

        UpdateStoreInfo();
    }

    private void UpdateStoreInfo() {
        List<int> sellingList = Singleton<GameManager>.Instance.MillionLuckMgr.SellingList;
        // This is ceiling division: 5 entries with MAX_ROW 2 give (5-1)/2+1 = 3 rows. An empty
        // list gives (0-1)/2+1 = 1, because integer division truncates -1/2 to 0.
        int groupCount = (sellingList.Count - 1) / MAX_ROW + 1;

        // An unchanged row count only forces the existing rows to redraw; a different count
        // assigns the new last index to MaxIndex instead.
        if(wrapItemGroup.MaxIndex == groupCount - 1)
        {
            wrapItemGroup.ForceUpdateItemList();
        }else
        {
            wrapItemGroup.MaxIndex = (groupCount - 1);
        }
    }

    private void OnExchange(int storeId) {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Only the store id varies between calls; the system type marks the purchase as a million
        // store purchase.
        uiMgr.OpenPanel(PanelType.BuyItemPanel, false, new BuyItemInfo(SystemType.Million, storeId, 0), null);
    }

}
