/*
 * Shows every grading tier in the TopArenaConfig list as a recycled scrolling list. On the first
 * open it sizes the wrap content to the config count. The wrap content then calls back three ways:
 * to build _rewardList from its item transforms, to append newly added items, and to fill each
 * visible row. Each row uses wrapIndex to pick its component in _rewardList and realIndex to pick
 * its config entry. The scroll position is reset on every open.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopArenaGrandingRewardPanel : MonoBehaviour
{
    public UIWrapContent wrapReward;
    public UIScrollView scrollView;

    OpenClosePanel _openClosePanel;

    List<TopArenaGrandingRewardItem> _rewardList = new List<TopArenaGrandingRewardItem>();

    bool _isInit = false;

    void Awake()
    {
        if (wrapReward == null || scrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaGrandingRewardPanel component not bind!");
            }
        }

        // Every subscription made here is removed in OnDestroy, so neither the wrap content nor
        // the panel calls back into a destroyed component.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        wrapReward.onInitializeItem += OnUpdateItem;
        wrapReward.OnInitItemList += OnInitItemList;
        wrapReward.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        if (wrapReward != null)
        {
            wrapReward.onInitializeItem -= OnUpdateItem;
            wrapReward.OnInitItemList -= OnInitItemList;
            wrapReward.OnAddItemEvent -= OnAddItem;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param)
    {
        // The item list is set up only on the first open; later opens only reset the scroll
        // position.
        if (!_isInit)
        {
            _isInit = true;
            SetAllRewardList();
        }
        scrollView.ResetPosition();
    }

    void SetAllRewardList() {

        List<TopArenaConfig> rewardList = Singleton<ConfigManager>.Instance.TopArenaConfig.ConfigList;

        // When MaxIndex already equals count - 1, the items are refreshed with
        // ForceUpdateItemList. Otherwise the new MaxIndex is assigned, so 8 configs give MaxIndex
        // 7.
        if (wrapReward.MaxIndex == (rewardList.Count - 1))
        {
            wrapReward.ForceUpdateItemList();
        }
        else
        {
            wrapReward.MaxIndex = rewardList.Count - 1;
        }
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Row updates that arrive while the panel is not open are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        List<TopArenaConfig> configList = Singleton<ConfigManager>.Instance.TopArenaConfig.ConfigList;
        TopArenaConfig config = configList[realIndex];

        // The last real index is passed so the bottom tier can get its own wording. With 8 tiers,
        // rows 0 and 7 use single-bound texts and rows 1-6 show both bounds.
        string scoreDescription = GetScoreDescription(config, realIndex, configList.Count - 1);

        _rewardList[wrapIndex].SetGrandingInfo(config.LevelName, scoreDescription, config.RewardItem);
    }

    void OnInitItemList()
    {
        _rewardList.Clear();
        List<Transform> trans = wrapReward.ItemList;
        for (int i = 0; i < trans.Count; i++)
        {
            Transform tran = trans[i];
            TopArenaGrandingRewardItem item = tran.GetComponent<TopArenaGrandingRewardItem>();
            _rewardList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        TopArenaGrandingRewardItem rewardItem = item.GetComponent<TopArenaGrandingRewardItem>();
        _rewardList.Add(rewardItem);
    }

    /// <summary>
    /// Index 0 is formatted with MaxPoints, the last index with MinPoints, and any middle index
    /// with MinPoints and MaxPoints. A single-entry list takes the index-0 branch, because the
    /// index 0 check comes first.
    /// </summary>
    static string GetScoreDescription(TopArenaConfig config, int index, int maxIndex) {
        string scoreDescription = string.Empty;
        if (index == 0)
        {
            scoreDescription = string.Format(LanUtil.GetLanStr(104533),config.MaxPoints);
        }
        else if (index == maxIndex)
        {
            scoreDescription = string.Format(LanUtil.GetLanStr(104532), config.MinPoints);
        }
        else
        {
            scoreDescription = string.Format(LanUtil.GetLanStr(104531), config.MinPoints, config.MaxPoints);
        }
        return scoreDescription;
    }
}
