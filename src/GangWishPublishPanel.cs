/*
 * Lets the player choose one of the wishable items they own and publish it as their gang wish. On
 * each opening and on every inventory change while open, WishItemInfoList is filtered to owned
 * items and shown in a grid of SelectWishItem entries, which are pooled, cloned from a template
 * and sorted by item id. Picking an entry raises SelectEvent, which stores _itemId and moves the
 * highlight onto it; the publish button confirms with the player and then calls
 * GangWishMgr.PublishPrayItem. A successful publish closes the panel through
 * OnPublishSuccessEvent.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangWishPublishPanel : MonoBehaviour 
{
    public UILabel noItemLabel;
    public UIButton closeBtn;
    public UIButton publishBtn;
    public UIButton previewBtn;
    public UIGridSpec ItemGrid;
    public UIScrollView scrollView;
    public SelectWishItem templeItem;
    public UIPlayTween curSelectItem;
    public OpenClosePanel previewPanel;

    private OpenClosePanel _selfOpenClosePanel = default(OpenClosePanel);

    /// <summary>
    /// Selected item id; 0 means nothing is selected and blocks publishing.
    /// </summary>
    private int _itemId = 0;
    /// <summary>
    /// Pool of grid entries; the template itself is entry 0 and clones are appended as needed.
    /// </summary>
    private List<SelectWishItem> _selectItemList = new List<SelectWishItem>();
    /// <summary>
    /// Ids of the wishable items the player owns, in WishItemInfoList order.
    /// </summary>
    private List<int> _wishItemIdList = new List<int>();
	
	void Awake()
    {
        if(closeBtn == null || publishBtn == null || ItemGrid == null || templeItem == null || 
            curSelectItem == null || scrollView == null || noItemLabel == null || 
            previewBtn == null || previewPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangWishPublishPanel component not bind!");
            }
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.GangWishMgr.OnPublishSuccessEvent += ClosePanel;
        gm.ItemMgr.OnItemInfoChangedEvent += OnItemListChange;
        EventDelegate.Add(closeBtn.onClick, ClosePanel);
        EventDelegate.Add(publishBtn.onClick, OnPublishBtnClick);
        EventDelegate.Add(previewBtn.onClick, OnPreviewBtnClick);

        // Registers the template as the first pool entry and hides it until the first fill.
        InitItemInfo();
	}

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if(ItemGrid != null)
        {
            ItemGrid.onCustomSort -= OnSortItem;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        if(gm != null)
        {
            gm.ItemMgr.OnItemInfoChangedEvent -= OnItemListChange;
            gm.GangWishMgr.OnPublishSuccessEvent -= ClosePanel;
        }
        for(int i=0; i<_selectItemList.Count; i++)
        {
            _selectItemList[i].SelectEvent -= OnSelect;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // Clears the selection so a choice from an earlier opening is not carried over.
        _itemId = 0;
        curSelectItem.gameObject.SetActive(false);
        OnUpdatePublishPanel();
        scrollView.ResetPosition();
    }

    private void InitItemInfo()
    {
        ItemGrid.sorting = UIGridSpec.Sorting.Custom;
        ItemGrid.onCustomSort += OnSortItem;
        templeItem.gameObject.SetActive(false);
        templeItem.SelectEvent += OnSelect;
        _selectItemList.Add(templeItem);
    }

    private void OnItemListChange(ItemInfo itemInfo, int count)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        OnUpdatePublishPanel();
    }

    private void OnUpdatePublishPanel()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        var wishItemList = gm.GangWishMgr.WishItemInfoList;
        // update grid
        _wishItemIdList.Clear();
        int i = 0;
        // Keeps only items the player currently holds.
        for (i = 0; i < wishItemList.Count; i++)
        {
            int itemId = wishItemList[i].ItemId;
            if (!gm.ItemMgr.HasItem(itemId))
            {
                continue;
            }
            _wishItemIdList.Add(itemId);
        }
        // Entry i shows the i-th owned item and is renamed to its index.
        for (i = 0; i < _wishItemIdList.Count; i++)
        {
            int id = _wishItemIdList[i];
            var select = GetSelectWishItem(i);
            select.gameObject.SetActive(true);
            select.name = i.ToString();
            select.SetItem(id);
        }
        noItemLabel.gameObject.SetActive(_wishItemIdList.Count == 0);
        // Continues from the owned count to hide leftover entries, for example 3 owned items with
        // 5 pooled hides entries 3 and 4.
        for (; i < _selectItemList.Count; i++)
        {
            _selectItemList[i].gameObject.SetActive(false);
        }
        ItemGrid.Reposition();
    }

    /// <summary>
    /// Returns a pooled entry or clones the template under the grid with unit scale; since callers
    /// ask for indexes in order, a clone always lands at the index requested.
    /// </summary>
    private SelectWishItem GetSelectWishItem(int index)
    {
        if (index < _selectItemList.Count)
        {
            return _selectItemList[index];
        }

        Transform trans = templeItem.transform;
        Transform parent = ItemGrid.transform;
        SelectWishItem newItem = GameObject.Instantiate(templeItem,
                               trans.position, trans.rotation) as SelectWishItem;
        Transform newTrans = newItem.transform;
        newTrans.parent = parent;
        newTrans.localScale = Vector3.one;
        newTrans.localRotation = trans.localRotation;
        newItem.SelectEvent += OnSelect;
        _selectItemList.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// The first entry with a matching ItemId receives the highlight, which is reparented so it
    /// moves with that entry; with no match the highlight is hidden, but _itemId still keeps the
    /// id.
    /// </summary>
    private void OnSelect(int itemId)
    {
        _itemId = itemId;
        SelectWishItem selItem = null;
        for (int i = 0; i < _selectItemList.Count; i++)
        {
            if (_selectItemList[i].ItemId == _itemId)
            {
                selItem = _selectItemList[i];
                break;
            }
        }
        if (selItem == null)
        {
            curSelectItem.gameObject.SetActive(false);
        }
        else
        {
            curSelectItem.transform.parent = selItem.transform;
            curSelectItem.transform.position = selItem.transform.position;
            curSelectItem.PlayForward();
        }
    }

    private void OnPreviewBtnClick()
    {
        previewPanel.OpenPanel();
    }

    private void OnPublishBtnClick()
    {
        // 未选择欢乐星物品
        if (_itemId == 0)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101598), 
                LanUtil.GetLanStr(2109));
            return;
        }
        // The count shown in the confirmation comes from the matching wish item entry and stays 0
        // if none matches.
        var wishItemList = Singleton<GameManager>.Instance.GangWishMgr.WishItemInfoList;
        int itemCount = 0;
        for(int i=0; i<wishItemList.Count; i++)
        {
            if(wishItemList[i].ItemId == _itemId)
            {
                itemCount = wishItemList[i].ItemCount;
                break;
            }
        }
       
        var config = Singleton<ConfigManager>.Instance.Item.GetConfigById(_itemId);
        string name = LanUtil.GetLanStr(config.ItemName);
        string str = string.Format(LanUtil.GetLanStr(101599), itemCount, name);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(str, PublishPrayItem, null, null, true);
    }

    private void PublishPrayItem(bool sendMsg)
    {
        if(sendMsg)
        {
            Singleton<GameManager>.Instance.GangWishMgr.PublishPrayItem(_itemId);
        }
    }

    private void ClosePanel()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// Sorting reads ItemIconInfo from each grid child, so entries need that component for the
    /// custom sort.
    /// </summary>
    private int OnSortItem(Transform a, Transform b)
    {
        var first = a.GetComponent<ItemIconInfo>();
        var second = b.GetComponent<ItemIconInfo>();
        return SortItem(first, second);
    }

    // 升序排列
    private int SortItem(ItemIconInfo a, ItemIconInfo b)
    {
        if (a.ItemId < b.ItemId)
        {
            return -1;
        }
        return 1;
    }
}
