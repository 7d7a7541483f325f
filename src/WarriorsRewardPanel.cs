/*
 * Reward preview panel. On open it picks a tip from the int state passed as the parameter and
 * fills a grid with one icon per login reward from the manager, sorted by item id. Icons are
 * pooled in _rewardList, where index 0 is the hidden template and reward i uses pooled icon i + 1.
 * When the pool is too short, new icons are cloned from the template under the grid, and surplus
 * icons are hidden. The close button closes the panel through its OpenClosePanel.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 战斗参与奖励 /////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
public class WarriorsRewardPanel : MonoBehaviour
{
    #region Public properties
    public UIGridSpec itemGrid;
    public UIScrollView scrollView;
    public ItemIconInfo templeItem;
    public UILabel rewardTips;
    public UIButton closeBtn;
    #endregion

    #region Private properties
    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Index 0 is always the template, added in InitItemInfo; reward icons start at index 1.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (itemGrid == null || scrollView == null || templeItem == null || closeBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsLoginRewardPanel component not bind!");
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(closeBtn.onClick, OnClosePanel);

        // Runs once, so the template is in the pool before the first open.
        InitItemInfo();
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (itemGrid != null)
        {
            itemGrid.onCustomSort -= OnSortItem;
        }
    }
    #endregion

    #region Private methods
    private void OnPanelStartOpen(object param)
    {
        // The open parameter must be a boxed int.
        int state = (int)param;
        OnUpdatePreviewPanel(state);
        scrollView.ResetPosition();
    }
    private void InitItemInfo()
    {
        itemGrid.sorting = UIGridSpec.Sorting.Custom;
        // With custom sorting, Reposition orders the grid's children through OnSortItem.
        itemGrid.onCustomSort += OnSortItem;
        templeItem.gameObject.SetActive(false);
        _rewardList.Add(templeItem);
    }
    private void OnUpdatePreviewPanel(int state)
    {
        // Nothing is updated unless the panel already reports itself as opened.
        if (!_selfOpenClosePanel.IsOpened)
            return;
        GameManager gameManager = Singleton<GameManager>.Instance;
        List<ItemInfo> preViewList = new List<ItemInfo>();
        preViewList = gameManager.WarriorsMgr.LoginRewardList;

        // State 0 shows the remaining count while NeedTimes is above 0 and a different text once
        // it reaches 0 or below. Any other state shows a third text.
        if (state == 0)
        {
            int lessTimes = gameManager.WarriorsMgr.NeedTimes;
            if (lessTimes > 0)
            {
                rewardTips.text = string.Format(LanUtil.GetLanStr(101255), lessTimes);
            }
            else
            {
                rewardTips.text = LanUtil.GetLanStr(101267);
            }
        }
        else
        {
            rewardTips.text = LanUtil.GetLanStr(101276);
        }

        // Each open reuses the icon at index + 1 and only instantiates when the list is too short.
        int index = 0;
        for(; index < preViewList.Count; ++index)
        {
            int itemId = preViewList[index].ItemId;
            int itemCount = preViewList[index].ItemCount;
            int limitDays = preViewList[index].Validity;

            ItemIconInfo item;
            if (index + 1 < _rewardList.Count)
            {
                item = _rewardList[index + 1];
            }
            else
            {
                Transform templeTf = templeItem.transform;
                Transform root = itemGrid.transform;
                // The clone is made at the template's world position and rotation, then reparented
                // under the grid with unit scale and the template's local rotation.
                item = Object.Instantiate(templeItem, templeTf.position, templeTf.rotation) as ItemIconInfo;
                Transform tfItem = item.transform;
                tfItem.parent = root;
                tfItem.localScale = Vector3.one;
                tfItem.localRotation = templeTf.localRotation;
                _rewardList.Add(item);
            }
            // Clones copy the template's inactive state, so each used icon is activated here.
            item.gameObject.SetActive(true);

            // Passes the reward's id, count and validity; the third and fourth arguments are fixed
            // at 0 and null.
            item.SetItem(itemId, itemCount, 0, null, limitDays);
        }
        // Hides the unused icons after the reward entries; the template at index 0 is skipped.
        for (; index < _rewardList.Count - 1; ++index)
        {
            _rewardList[index + 1].gameObject.SetActive(false);
        }

        // Re-lays out the grid after the visibility changes, using the custom sort.
        itemGrid.Reposition();
    }

    private int OnSortItem(Transform a, Transform b)
    {
        ItemIconInfo itemA = a.GetComponent<ItemIconInfo>();
        ItemIconInfo itemB = b.GetComponent<ItemIconInfo>();
        return SortItem(itemA, itemB);
    }
    /// <summary>
    /// Ascending by ItemId, so 1001 comes before 2003; equal ids return 1.
    /// </summary>
    private int SortItem(ItemIconInfo a, ItemIconInfo b)
    {
        if (a.ItemId < b.ItemId)
        {
            return -1;
        }
        return 1;
    }
    private void OnClosePanel()
    {
        // Closing goes through the OpenClosePanel fetched in Awake.
        _selfOpenClosePanel.Close();
    }
    #endregion
}
