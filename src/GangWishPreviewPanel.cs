/*
 * Lists every wishable item in rows of MAX_ROW cells inside a recycled UIWrapContent. Opening the
 * panel resets the scroll position and sets the row count from GangWishMgr.WishItemInfoList; each
 * pooled WishItemGroup then gets the whole list, its row index and MAX_ROW to fill itself.
 * _ItemList mirrors the wrap content's pooled items so that wrapIndex indexes it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangWishPreviewPanel : MonoBehaviour 
{
    /// <summary>
    /// Item cells per row, used both for the row count and by each row when it fills itself.
    /// </summary>
    private const int MAX_ROW = 6;
    public UIWrapContent wrapItemGroup;
    public UIScrollView scrollView;
    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClosePanel = default(OpenClosePanel);

    /// <summary>
    /// Row components in the wrap content's item order, rebuilt by OnInitItemList and extended by
    /// OnAddItem.
    /// </summary>
    private List<WishItemGroup> _ItemList = new List<WishItemGroup>();
    
	void Awake()
    {
        if(wrapItemGroup == null || scrollView == null || closeBtn == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("GangWishPreviewPanel component not bind!");
            }
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        wrapItemGroup.onInitializeItem += OnUpdateItem;
        wrapItemGroup.OnInitItemList += OnInitItemList;
        wrapItemGroup.OnAddItemEvent += OnAddItem;
        EventDelegate.Add(closeBtn.onClick, ClosePanel);
	}

    private void OnDestroy()
    {
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (wrapItemGroup != null)
        {
            wrapItemGroup.onInitializeItem -= OnUpdateItem;
            wrapItemGroup.OnInitItemList -= OnInitItemList;
            wrapItemGroup.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        scrollView.ResetPosition();
        UpdateItems();
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        var infoList = Singleton<GameManager>.Instance.GangWishMgr.WishItemInfoList;
        // The row is handed the full list plus realIndex and MAX_ROW and chooses its own items
        // from them.
        _ItemList[wrapIndex].Init(infoList, realIndex, MAX_ROW);
    }

    private void OnInitItemList()
    {
        _ItemList.Clear();
        var itemList = wrapItemGroup.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];
            var comp = item.GetComponent<WishItemGroup>();
            _ItemList.Add(comp);
        }
    }

    private void OnAddItem(Transform item)
    {
        var comp = item.GetComponent<WishItemGroup>();
        _ItemList.Add(comp);
    }

    private void UpdateItems()
    {
        var infoList = Singleton<GameManager>.Instance.GangWishMgr.WishItemInfoList;
        // Rounds the row count up: 13 items give 12 / 6 + 1 = 3 rows, 12 give 2, 6 give 1; an
        // empty list gives -1 / 6 = 0 under integer division, so 1 row.
        int count = (infoList.Count - 1) / MAX_ROW + 1;
        // An unchanged row count leaves MaxIndex alone and forces a rebind instead.
        if (wrapItemGroup.MaxIndex == (count - 1))
        {
            wrapItemGroup.ForceUpdateItemList();
        }
        else
        {
            wrapItemGroup.MaxIndex = count - 1;
        }
    }

    private void ClosePanel()
    {
        _selfOpenClosePanel.ClosePanel();
    }
}
