/*
 * Leaderboard panel built on a recycling wrap content. On each open it sizes the wrap content to
 * the manager's ranking list and resets the scroll. The wrap content then calls back to list, grow
 * and refresh the pool of row components. _rankList mirrors the wrap content's items by wrap
 * index, so OnInitItemList and OnAddItem must fill it before OnUpdateItem indexes into it. Rows
 * read the ranking list from the manager at refresh time, and nothing is cached here.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 排行榜 ///////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsRankPanel : MonoBehaviour
{
    #region Public properties
    public UIWrapContent wrapRank;
    public UIScrollView scrollView;
    #endregion

    #region Private properties
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Row components in the same order as the wrap content's items, indexed by wrapIndex.
    /// </summary>
    private List<WarriorsRankItem> _rankList = new List<WarriorsRankItem>();
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (wrapRank == null || scrollView == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRankPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        // Each subscription made here is removed again in OnDestroy.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        wrapRank.onInitializeItem += OnUpdateItem;
        wrapRank.OnInitItemList += OnInitItemList;
        wrapRank.OnAddItemEvent += OnAddItem;
    }
    private void OnDestroy()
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
    #endregion

    #region Private methods
    private void OnPanelStartOpen(object param)
    {
        SetRankList();
        scrollView.ResetPosition();
    }
    private void SetRankList()
    {
        List<WarriorsMgr.RankInfo> rankInfos = Singleton<GameManager>.Instance.WarriorsMgr.RankingInfo;
        // MaxIndex holds the last real index, so 20 entries give 19 and an empty list gives -1. If
        // it already matches, the rows are refreshed with ForceUpdateItemList; otherwise only
        // MaxIndex is assigned.
        if (wrapRank.MaxIndex == rankInfos.Count - 1)
        {
            wrapRank.ForceUpdateItemList();
        }
        else
        {
            wrapRank.MaxIndex = rankInfos.Count - 1;
        }
    }
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Refreshes that arrive while the panel is closed are ignored; the next open calls
        // SetRankList again.
        if (!_openClosePanel.IsOpened)
            return;
        List<WarriorsMgr.RankInfo> rankInfos = Singleton<GameManager>.Instance.WarriorsMgr.RankingInfo;
        // realIndex is the position in the full ranking list, and wrapIndex is the pooled row that
        // displays it.
        WarriorsMgr.RankInfo info = rankInfos[realIndex];
        _rankList[wrapIndex].Set(info);
    }
    private void OnInitItemList()
    {
        // Cleared first so that a re-initialisation does not leave earlier rows ahead of the new
        // ones.
        _rankList.Clear();
        List<Transform> itemList = wrapRank.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform itemTf = itemList[i];
            WarriorsRankItem rankItem = itemTf.GetComponent<WarriorsRankItem>();
            _rankList.Add(rankItem);
        }
    }
    private void OnAddItem(Transform item)
    {
        WarriorsRankItem rankItem = item.GetComponent<WarriorsRankItem>();
        _rankList.Add(rankItem);
    }
    #endregion
}
