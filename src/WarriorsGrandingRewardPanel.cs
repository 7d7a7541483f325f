/*
 * Lists ranking rewards in a wrapping scroll list that recycles a fixed set of row objects. On
 * each opening it sets the list's max index from the manager's reward count, or forces a refresh
 * when the count is unchanged, and resets the scroll position. The wrap content's init and add
 * events keep _rewardList in step with its rows. wrapIndex then picks the row component, and
 * realIndex picks the reward data.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarriorsGrandingRewardPanel : MonoBehaviour {

    public UIWrapContent wrapReward;
    public UIScrollView scrollView;

    private OpenClosePanel _openClosePanel;
    private List<WarriorsGrandingRewardItem> _rewardList = new List<WarriorsGrandingRewardItem>();

    void Awake()
    {
        // A missing binding is only logged; Awake carries on and subscribes anyway.
        if(wrapReward == null || scrollView == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsGrandingRewardPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        wrapReward.onInitializeItem += OnUpdateItem;
        wrapReward.OnInitItemList += OnInitItemList;
        wrapReward.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        if(wrapReward != null)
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

    #region Initization
    private void OnPanelStartOpen(object param)
    {
        SetAllRewardList();
        scrollView.ResetPosition();
    }

    private void SetAllRewardList()
    {
        List<PeerlessRankingReward> rankingRewardList = Singleton<GameManager>.Instance.WarriorsMgr.RankingRewardList;
        // With 8 rewards MaxIndex must be 7; if it already is, the rows are forced to refresh,
        // otherwise the new MaxIndex is assigned. With no rewards the value is -1.
        if (wrapReward.MaxIndex == rankingRewardList.Count - 1)
        {
            wrapReward.ForceUpdateItemList();
        }
        else
        {
            wrapReward.MaxIndex = rankingRewardList.Count - 1;
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Item updates are ignored until the panel reports it is opened.
        if(_openClosePanel.IsOpened == false)
        {
            return;
        }
        List<PeerlessRankingReward> rankingRewardList = Singleton<GameManager>.Instance.WarriorsMgr.RankingRewardList;
        PeerlessRankingReward info = rankingRewardList[realIndex];
        _rewardList[wrapIndex].SetGrandingInfo(info.MaxRank, info.MinRank, info.GetRewardItem(), info.KnifeSkinTime);
    }

    private void OnInitItemList()
    {
        // The list is rebuilt from scratch so that entry i matches ItemList[i].
        _rewardList.Clear();
        List<Transform> allItem = wrapReward.ItemList;
        for (int i = 0; i < allItem.Count;i ++ )
        {
            Transform t = allItem[i];
            WarriorsGrandingRewardItem rewardItem = t.GetComponent<WarriorsGrandingRewardItem>();
            _rewardList.Add(rewardItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        WarriorsGrandingRewardItem rewardItem = item.GetComponent<WarriorsGrandingRewardItem>();
        // Rows added later take the next wrapIndex position.
        _rewardList.Add(rewardItem);
    }
    #endregion
}
