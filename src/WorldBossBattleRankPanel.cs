/*
 * Shows the world boss rank list and the player's own rank while the panel is open. Opening draws
 * the manager's current rank list and then calls SetReqRank, and starting to close calls
 * CancelReqRank. Rank-change events redraw the list only while the panel is open. Rows are pooled:
 * the inspector template serves as the first row, extra rows are cloned under the grid as needed,
 * and rows beyond the current rank count are hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldBossBattleRankPanel : MonoBehaviour
{
    public WorldBossBattleRankItem templateReward;//排名奖励
    public UIGrid rewardGrid;
    public WorldBossBattleRankItem selfRank;

	OpenClosePanel _openClosePanel;
    /// <summary>
    /// Row pool indexed by rank position; entry 0 is the template itself, so the template is reused
    /// as a visible row.
    /// </summary>
    private List<WorldBossBattleRankItem> _rewardList = new List<WorldBossBattleRankItem>();

    private void Awake()
    {
        if (templateReward == null || rewardGrid == null || selfRank == null)
        {
            if (Global.DEBUG) Debug.LogError("WorldBossBattleRankPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

        GameManager gameMgr = GameManager.Instance;
        WorldBossMgr wdMgr = gameMgr.WorlBossMgr;
        wdMgr.RankInfoChangedEvent += OnRankInfoChanged;

        // Seeding the pool with the template lets InitRankInfo reuse it for rank 0 and only clone
        // from index 1 on.
        _rewardList.Add(templateReward);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnCloseStart;
        }
        GameManager g = GameManager.Instance;
        if (g != null)
            g.WorlBossMgr.RankInfoChangedEvent -= OnRankInfoChanged;
    }

    void OnOpenStart(object param)
    {
        InitRankInfo();

        // Cached data is drawn first, so the panel shows something before the requested ranks
        // arrive and raise RankInfoChangedEvent.
        GameManager.Instance.WorlBossMgr.SetReqRank();
    }

    void OnCloseStart()
    {
        GameManager.Instance.WorlBossMgr.CancelReqRank();
    }

    void OnRankInfoChanged()
    {
        // While closed, events are ignored; the next open redraws from current data anyway.
        if (!_openClosePanel.IsOpened) return;

        InitRankInfo();
    }

    void InitRankInfo()
    {
        int i = 0;
        var gameMgr = GameManager.Instance;
        List<WorldBossRank> rankList = gameMgr.WorlBossMgr.RankList;
        for (; i < rankList.Count; i++)
        {
            var info = rankList[i];
            WorldBossBattleRankItem reward;
            if (i < _rewardList.Count)
            {
                reward = _rewardList[i];
            }
            else
            {
                Transform trans = templateReward.transform;
                // The clone takes the template's world position and rotation; after reparenting
                // under the grid, localScale is copied from the template.
                reward = Instantiate(templateReward, trans.position, trans.rotation) as WorldBossBattleRankItem;
                reward.transform.parent = rewardGrid.transform;
                reward.transform.localScale = trans.localScale;
                _rewardList.Add(reward);
            }
            reward.SetData(info);
            reward.gameObject.SetActive(true);
        }
        // i carries on from the rank count, e.g. 3 ranks with 5 pooled rows hides rows 3 and 4; an
        // empty rank list hides every row, the template included.
        for (int j = _rewardList.Count; i < j; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        rewardGrid.Reposition();
        WorldBossRank myRealTimeRanking = gameMgr.WorlBossMgr.MyRealTimeRanking;
        // With no own ranking, selfRank keeps whatever it showed before.
        if (myRealTimeRanking != null)
        {
            selfRank.SetData(myRealTimeRanking);
        }
        else
        {
            if (Global.DEBUG) Debug.Log("myRealTimeRanking is null!");
        }
    }
}
