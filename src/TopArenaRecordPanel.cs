/*
 * Lists the fight history in a recycling UIWrapContent. The wrap content reports its pooled item
 * transforms, the panel caches their TopArenaRecordItem components, and it fills them by index
 * from TopArenaMgr.FightRecords when the wrap asks. The list refreshes on open and, while the
 * panel is open, whenever the manager reports changed records. An item's CheckEvent opens
 * TopArenaRecordDetailPanel with the record id as its open parameter.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRecordPanel : MonoBehaviour 
{
    public UIWrapContent wrapRecord;
    public UIScrollView scrollView;
    public UILabel labelNoRecord;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Indexed by wrapIndex in OnUpdateItem, so its order must match wrapRecord.ItemList followed
    /// by any items added through OnAddItem.
    /// </summary>
    private List<TopArenaRecordItem> _recordList = new List<TopArenaRecordItem>();

    private void Awake()
    {
        if (wrapRecord == null || scrollView == null || labelNoRecord == null)
        {
            if (Global.DEBUG)
                Debug.LogError("TopArenaRecordPanel component not bind!");
        }
        
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        wrapRecord.onInitializeItem += OnUpdateItem;
        wrapRecord.OnInitItemList += OnInitItemList;
        wrapRecord.OnAddItemEvent += OnAddItem;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.TopArenaMgr.FightRecordsChangedEvent += OnFightRecordsChanged;
    }

    private void OnDestroy()
    {
        if(wrapRecord != null)
        {
            wrapRecord.onInitializeItem -= OnUpdateItem;
            wrapRecord.OnInitItemList -= OnInitItemList;
            wrapRecord.OnAddItemEvent -= OnAddItem;
        }

        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.FightRecordsChangedEvent -= OnFightRecordsChanged;
        }

        // Removes this panel's CheckEvent handler from every cached item.
        UnInitRecordList();
    }

    private void OnFightRecordsChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        SetAllRecordList();
    }

    private void UnInitRecordList()
    {
        for(int i = 0; i < _recordList.Count; i ++)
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
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRecordDetailPanel, false, recordId, null);
    }

    private void SetAllRecordList()
    {
        //历史战绩
        List<TopArenaFightRecord> record = Singleton<GameManager>.Instance.TopArenaMgr.FightRecords;
        labelNoRecord.text = LanUtil.GetLanStr(104502);
        labelNoRecord.gameObject.SetActive(record.Count == 0);
        // When the record count is unchanged, the items are forced to redraw so changed contents
        // show; otherwise MaxIndex is set to the new last index, e.g. 5 records give 4 and no
        // records give -1.
        if (wrapRecord.MaxIndex == record.Count - 1)
        {
            wrapRecord.ForceUpdateItemList();
        }
        else
        {
            wrapRecord.MaxIndex = record.Count - 1; 
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Wrap callbacks are ignored while the panel is closed; the list is filled again when it
        // opens.
        if (!_openClosePanel.IsOpened)
            return;

        List<TopArenaFightRecord> record = Singleton<GameManager>.Instance.TopArenaMgr.FightRecords;
        // wrapIndex selects the pooled widget and realIndex selects the record it should display.
        _recordList[wrapIndex].SetRecordData(record[realIndex]);
    }

    private void OnInitItemList()
    {
        // Cleared before rebuilding so the cache matches the wrap's item list position for
        // position.
        _recordList.Clear();
        List<Transform> itemList = wrapRecord.ItemList;
        for(int i = 0; i < itemList.Count; i ++)
        {
            Transform record = itemList[i];
            TopArenaRecordItem item = record.GetComponent<TopArenaRecordItem>();
            item.CheckEvent += OnCheckDetailRecordInfo;
            _recordList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        TopArenaRecordItem recordItem = item.GetComponent<TopArenaRecordItem>();
        recordItem.CheckEvent += OnCheckDetailRecordInfo;
        _recordList.Add(recordItem);
    }
}
