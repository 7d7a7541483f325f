/*
 * Shows the arena ranking from TopArenaMgr.RankingInfo as a recycled scrolling list. Each open
 * resizes or refreshes the wrap content from the current ranking count and scrolls back to the
 * top. The wrap content calls back to collect its item components into _rankList, to append new
 * ones, and to fill each visible row. In each row, wrapIndex picks the row component and realIndex
 * picks the ranking entry.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRankPanel : MonoBehaviour
{
    public UIWrapContent wrapRank;
    public UIScrollView scrollView;

    OpenClosePanel _openClosePanel;

    List<TopArenaRankItem> _rankList = new List<TopArenaRankItem>();

    void Awake()
    {
        if (wrapRank == null || scrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRecordPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        wrapRank.onInitializeItem += OnUpdateItem;
        wrapRank.OnInitItemList += OnInitItemList;
        wrapRank.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        if (wrapRank != null)
        {
            wrapRank.onInitializeItem -= OnUpdateItem;
            wrapRank.OnInitItemList -= OnInitItemList;
            wrapRank.OnAddItemEvent -= OnAddItem;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param)
    {
        // The list is set on every open, so it reflects RankingInfo as it stands at that moment.
        SetRankList();
        scrollView.ResetPosition();
    }

    void SetRankList() {
        List<TopArenaMgr.RankInfo> rankInfo = Singleton<GameManager>.Instance.TopArenaMgr.RankingInfo;

        // When the count is unchanged the rows are refreshed in place; an empty ranking sets
        // MaxIndex to -1.
        if (wrapRank.MaxIndex == (rankInfo.Count - 1))
        {
            wrapRank.ForceUpdateItemList();
        }
        else
        {
            wrapRank.MaxIndex = rankInfo.Count - 1;
        }
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Row updates that arrive while the panel is not open are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        List<TopArenaMgr.RankInfo> rankInfo = Singleton<GameManager>.Instance.TopArenaMgr.RankingInfo;
        TopArenaMgr.RankInfo info = rankInfo[realIndex];
        _rankList[wrapIndex].Set(info);
    }

    void OnInitItemList()
    {
        // The list is cleared first so _rankList follows ItemList order, which wrapIndex indexes
        // into.
        _rankList.Clear();
        List<Transform> trans = wrapRank.ItemList;
        for (int i = 0; i < trans.Count; i++)
        {
            Transform tran = trans[i];
            TopArenaRankItem item = tran.GetComponent<TopArenaRankItem>();
            _rankList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        TopArenaRankItem rankItem = item.GetComponent<TopArenaRankItem>();
        _rankList.Add(rankItem);
    }
}
