/*
 * Fight record list panel built on a recycling wrap content. Besides refreshing on open, it
 * refreshes whenever the manager reports changed fight records while the panel is open. Each
 * pooled row's CheckEvent is subscribed when the wrap content lists or adds it, and a click opens
 * the detail panel with that record's id. An empty record list shows the no-record label.
 * OnDestroy detaches from the wrap content, the open/close panel, the manager and every pooled
 * row.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 战报 /////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsRecordPanel : MonoBehaviour
{
    #region Public properties
    public UIWrapContent wrapRecord;
    public UIScrollView scrollView;
    public UILabel labelNoRecord;
    #endregion

    #region Private properties
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Pooled row components indexed by wrapIndex, each subscribed to OnCheckDetailRecordInfo.
    /// </summary>
    private List<WarriorsRecordItem> _recordList = new List<WarriorsRecordItem>();
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (wrapRecord == null || scrollView == null || labelNoRecord == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRecordPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        wrapRecord.onInitializeItem += OnUpdateItem;
        wrapRecord.OnInitItemList += OnInitItemList;
        wrapRecord.OnAddItemEvent += OnAddItem;
        // This subscription sits on the manager, so OnDestroy removes it; the null check there
        // covers the case where the GameManager is already gone.
        Singleton<GameManager>.Instance.WarriorsMgr.FightRecordsChangedEvent += OnFightRecordsChanged;
    }
    private void OnDestroy()
    {
        if (wrapRecord != null)
        {
            wrapRecord.onInitializeItem -= OnUpdateItem;
            wrapRecord.OnInitItemList -= OnInitItemList;
            wrapRecord.OnAddItemEvent -= OnAddItem;
        }
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.WarriorsMgr.FightRecordsChangedEvent -= OnFightRecordsChanged;
        }

        UnInitRecordList();
    }
    #endregion

    #region Private methods
    private void OnFightRecordsChanged()
    {
        // Changes while the panel is closed are skipped, because the open handler reloads the
        // list.
        if (!_openClosePanel.IsOpened)
            return;
        SetAllRecordList();
    }
    private void UnInitRecordList()
    {
        // Detaches the click handler from every pooled row, mirroring the subscriptions made when
        // rows were listed or added.
        for(int i = 0; i < _recordList.Count; ++i)
        {
            _recordList[i].CheckEvent -= OnCheckDetailRecordInfo;
        }
    }
    private void OnPanelStartOpen(object param)
    {
        SetAllRecordList();
        scrollView.ResetPosition();
    }
    private void OnCheckDetailRecordInfo(long recordId)
    {
        // The record id becomes the detail panel's open parameter, which that panel unboxes as a
        // long.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.WarriorsRecordDetailPanel, false, recordId);
    }
    private void SetAllRecordList()
    {
        List<TopArenaFightRecord> recordList = Singleton<GameManager>.Instance.WarriorsMgr.FightRecords;
        labelNoRecord.text = LanUtil.GetLanStr(104502);
        labelNoRecord.gameObject.SetActive(recordList.Count == 0);
        // MaxIndex is the last record index, or -1 when there are none. An unchanged count
        // triggers ForceUpdateItemList instead of reassigning it.
        if(wrapRecord.MaxIndex == recordList.Count - 1)
        {
            wrapRecord.ForceUpdateItemList();
        }
        else
        {
            wrapRecord.MaxIndex = recordList.Count - 1;
        }
    }
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
            return;
        List<TopArenaFightRecord> recordList = Singleton<GameManager>.Instance.WarriorsMgr.FightRecords;
        _recordList[wrapIndex].SetRecordData(recordList[realIndex]);
    }
    private void OnInitItemList()
    {
        // The pool is rebuilt from the wrap content's current items, in their order.
        _recordList.Clear();
        List<Transform> itemList = wrapRecord.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform itemTf = itemList[i];
            WarriorsRecordItem recordItem = itemTf.GetComponent<WarriorsRecordItem>();
            // Each row is subscribed either here or in OnAddItem when it is created.
            recordItem.CheckEvent += OnCheckDetailRecordInfo;
            _recordList.Add(recordItem);
        }
    }
    private void OnAddItem(Transform item)
    {
        WarriorsRecordItem recordItem = item.GetComponent<WarriorsRecordItem>();
        recordItem.CheckEvent += OnCheckDetailRecordInfo;
        _recordList.Add(recordItem);
    }
    #endregion
}
