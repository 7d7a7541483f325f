/*
 * Reward popup that lists items in a grid from a reused pool of icons cloned from a template, with
 * optional description text and a close button. SetReward may take ItemInfo, which is converted
 * into a shared RewardItem buffer, or RewardItem directly. Each call shows one icon per item,
 * creating clones only when the pool is too small and hiding any extras; the grid sorts icons by
 * item id. The close button is shown after opening finishes if EnableCloseTrigger was set, and
 * hiding it on close also clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
//奖励面板
[RequireComponent(typeof(OpenClosePanel))]
public class RewardItemPanel : MonoBehaviour
{
    public UIEventTrigger closeTrigger;
    public ItemIconInfo rewardItemTemplate;
    public UIGrid grid;
    public UILabel lableDescription;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger;

    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();
    private List<RewardItem> _rewardList = new List<RewardItem>();

    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _selfOpenClosePanel;
        }
    }

    public bool EnableCloseTrigger
    {
        get
        {
            return _enableCloseTrigger;
        }

        set
        {
            _enableCloseTrigger = value;
        }
    }

    void Awake()
    {
        // When a binding is missing, Awake returns before the template enters the pool and before
        // the panel events are subscribed.
        if (closeTrigger == null || rewardItemTemplate == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;
        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        // The grid orders icons with SortItems, ascending by item id, so display order does not
        // follow input order.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortItems;
        rewardItemTemplate.gameObject.SetActive(false);
        // The hidden template is slot 0 of the pool and is reused as the first icon.
        _itemList.Add(rewardItemTemplate);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }

    void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnClosePanelFinished()
    {
        // Cleared on close, so the button stays hidden on the next opening unless the flag is set
        // again.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    public void SetReward(List<ItemInfo> list, string decription = null)
    {
        _rewardList.Clear();

        // Converts into the shared buffer, which is reused on every call.
        for (int i = 0; i < list.Count; i++)
        {
            ItemInfo item = list[i];
            _rewardList.Add(new RewardItem() { itemId = item.ItemId, itemCount = item.ItemCount });
        }

        SetReward(_rewardList, decription);
    }

    public void SetReward(List<RewardItem> itemList, string decription = null)
    {
        Transform rewardGridTrans = grid.transform;

        ItemIconInfo tmpItem;
        int i = 0;
        for (; i < itemList.Count; i++)
        {
            RewardItem item = itemList[i];
            // For example, with a pool of 2 and 4 items, slots 0 and 1 are reused and 2 clones are
            // parented under the grid at its origin with unit scale.
            if (i < _itemList.Count)
            {
                tmpItem = _itemList[i];
            }
            else
            {
                tmpItem = UnityEngine.Object.Instantiate(rewardItemTemplate);
                Transform tmpTrans = tmpItem.transform;
                tmpTrans.parent = rewardGridTrans;
                tmpTrans.localPosition = Vector3.zero;
                tmpTrans.localScale = Vector3.one;
                _itemList.Add(tmpItem);
            }
            tmpItem.SetItem(IconSystemId.Item, item.itemId, item.itemCount, 0, null, 0);
            tmpItem.gameObject.SetActive(true);
        }

        // Extra pool entries are hidden, not destroyed, so a later longer list can reuse them.
        for (; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
        grid.repositionNow = true;

        if (lableDescription != null)
        {
            // A null or empty description clears the label.
            lableDescription.text = string.IsNullOrEmpty(decription) ? string.Empty : decription;
        }
    }

    void ClosePanel()
    {
        _selfOpenClosePanel.Close(false);
    }

    int SortItems(Transform a, Transform b)
    {
        ItemIconInfo item1 = a.GetComponent<ItemIconInfo>();
        ItemIconInfo item2 = b.GetComponent<ItemIconInfo>();
        // Ascending ItemId order.
        return item1.ItemId.CompareTo(item2.ItemId);
    }
}
