/*
 * Lists defense records from ButterflyMgr.DefendInfos as ButterflyDefendItem rows under a grid.
 * Rows are reused by index, and the template is cloned when more are needed. The list is rebuilt
 * on open and whenever ButterflyMgr raises DefenceRecordChangedEvent. Row times are refreshed on
 * each update tick while the panel is open. When the panel starts closing, ButterflyMgr's
 * new-record flag is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButterflyRecordPanel : MonoBehaviour
{
    /// <summary>
    /// 战报之间的间隙布局
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 条目模板
    /// </summary>
    public ButterflyDefendItem templet;

    public UILabel noRecordLabel;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// 战报列表
    /// </summary>
    List<ButterflyDefendItem> _dicDefendInfos = new List<ButterflyDefendItem>();

    #region Unity

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;
        butterflyMgr.DefenceRecordChangedEvent += OnDefenceRecordChanged;
        butterflyMgr.DefenceRecordUpdateTimeTickEvent += OnDefenceRecordUpdateTimeTick;

        // The template is hidden and becomes the first pooled row, so the template object itself
        // shows record 0 and the clones show the rest.
        templet.gameObject.SetActive(false);
        _dicDefendInfos.Add(templet);      
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.ButterflyMgr.DefenceRecordChangedEvent -= OnDefenceRecordChanged;
            gameMgr.ButterflyMgr.DefenceRecordUpdateTimeTickEvent -= OnDefenceRecordUpdateTimeTick;
        }
        
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }
    }

    #endregion


    //-------------------------------------
    //  Callback
    //-------------------------------------

    void OnPanelStartOpen(object param)
    {
        // The rebuild has no IsOpened check, so it also runs while the panel is closed whenever
        // records change.
        OnDefenceRecordChanged();
    }

    void OnPanelCloseStart()
    {
        GameManager gameMgr = GameManager.Instance;
        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        butterflyMgr.ClearHasNewDefendInfoFlag();
    }

    /// <summary>
    /// 战报信息改变
    /// </summary>
    void OnDefenceRecordChanged()
    {
        GameManager gameMgr = GameManager.Instance;

        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        List<ButterflyRobRecord> defendList = butterflyMgr.DefendInfos;
        // A null list leaves the rows and the empty-state label as they were.
        if (defendList == null)
        {
            return;
        }

        //没有战斗记录显示
        if (defendList.Count > 0)
        {
            noRecordLabel.gameObject.SetActive(false);
        }
        else
        {
            noRecordLabel.gameObject.SetActive(true);
        }

        int i = 0;
        for (i = 0; i < defendList.Count; i++)
        {
            ButterflyDefendItem item;
            //修改已有的记录
            if (i < _dicDefendInfos.Count)
            {
                item = _dicDefendInfos[i];
            }
            //添加新的记录
            else
            {
                // A copy of the template's current state, parented to the grid with position and
                // scale reset, then filled by InitArenaDefendItem below.
                item = (ButterflyDefendItem)GameObject.Instantiate(templet);
                item.transform.parent = grid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                _dicDefendInfos.Add(item);
            }
            //显示处理
            item.InitArenaDefendItem(defendList[i]);
            item.gameObject.SetActive(true);
            // Names are zero-padded to the digit count of the total. Example: 12 records use "D2"
            // and give "00" to "11".
            item.gameObject.name = i.ToString("D" + defendList.Count.ToString().Length);
        }

        //隐藏未用记录
        if (i < _dicDefendInfos.Count)
        {
            for (int j = i; j < _dicDefendInfos.Count; j++)
            {
                _dicDefendInfos[j].gameObject.SetActive(false);
            }
        }

        // Asks the grid to lay out the rows again after some were shown, hidden or added.
        grid.repositionNow = true;
    }

    /// <summary>
    /// 战报更新时间计算
    /// </summary>
    void OnDefenceRecordUpdateTimeTick()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        GameManager gameMgr = GameManager.Instance;

        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        List<ButterflyRobRecord> defendList = butterflyMgr.DefendInfos;
        if (defendList == null)
        {
            return;
        }

        // Only updates rows that already exist. New rows are created only by
        // OnDefenceRecordChanged.
        for (int i = 0; i < defendList.Count; i++)
        {
            //修改已有的记录
            if (i < _dicDefendInfos.Count)
            {
                ButterflyDefendItem item = _dicDefendInfos[i];
                item.UpdateDefendTime(defendList[i]);
            }
        }
    }

}
