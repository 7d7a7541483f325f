/*
 * Drives the scrolling main list of packets. The list is a UIWrapContent whose rows each hold
 * _columnCount columns. UpdateItems turns the packet count from HongBaoMgr's Main list into a row
 * MaxIndex. The wrap content then calls OnInitializeItem, which hands each pooled row the whole
 * list plus its real row index. Awake links this panel to its OpenClosePanel, the wrap content,
 * several HongBaoMgr events, the buttons and the recharge panel's close event. Most handlers do
 * nothing unless the panel counts as opened.
 */
using System. Collections.Generic;
using UnityEngine;

public class HongBaoPanel : MonoBehaviour {

    public UIWrapContent rankContent;
    public UIScrollView scrollView;

    private OpenClosePanel _openClose;

    public UIButton receviRecord;
    public UIButton refesh;
    public UIButton rechage;
    public UIButton closeBtn;

    public OpenClosePanel hongBaoReciveAndSendPanel;
    private OpenClosePanel _rechargePanel;
    public UILabel time;

    private int _columnCount;
    public Transform rowItem;//取得itemrow里面有几列item物体
    private List<HongBaoMainRowItem> _rowItemList = new List<HongBaoMainRowItem>();
    
    void Awake() {
        if(rankContent == null || scrollView == null || receviRecord==null || refesh==null || rechage==null || closeBtn==null || hongBaoReciveAndSendPanel==null || time==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HongBaoPanel bind error");
            }
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
        gameMgr.HongBaoMgr.InitEvent += UpdateItems;
        gameMgr.HongBaoMgr.OnHongBaoCloseEvent += ClosePanel;

        gameMgr.HongBaoMgr.OnUpdateTimesEvent += UpdateTime;

        EventDelegate.Add(receviRecord.onClick, ReceviRecordClick);
        EventDelegate.Add(refesh.onClick, RefeshClick);
        EventDelegate.Add(rechage.onClick, RechageClick);
        EventDelegate.Add(closeBtn.onClick, ClosePanel);
        
        // Read once here from the row template's child count. UpdateItems divides by it to get
        // rows from the item count.
        _columnCount = rowItem.childCount;
        // When this recharge panel finishes closing while the list is open, OnRechargePanelClose
        // asks HongBaoMgr for a refresh.
        _rechargePanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ReChargeSoulPanel);
        _rechargePanel.OnCloseFinishedEvent += OnRechargePanelClose;


    }
    
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        // Rows are only filled while the panel is open. wrapIndex picks the pooled row component
        // and realIndex the data row; the row receives the full Main list.
        if(_openClose.IsOpened) {
            HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
            List<MainRedPacketInfo> mainRedPacket = gameMgr.GetItemListByType(HongBaoClickType.Main);
            _rowItemList[wrapIndex].UpdateItems(mainRedPacket, realIndex);
        }
    }
    private void OnInitItemList() {
        // The list is rebuilt in rankContent.ItemList order, because OnInitializeItem looks rows
        // up by wrapIndex in it.
        _rowItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++) {
            HongBaoMainRowItem rowItem = itemList[i].GetComponent<HongBaoMainRowItem>();
            _rowItemList.Add(rowItem);
        }
    }
    /// <summary>
    /// Rows that the wrap content creates later are appended, so the list stays in step with its
    /// items.
    /// </summary>
    private void OnAddItem(Transform item) {
        HongBaoMainRowItem rowItem = item.GetComponent<HongBaoMainRowItem>();
        _rowItemList.Add(rowItem);
    }
    private void UpdateItems() {
        if (_openClose.IsOpened) {
            List<MainRedPacketInfo> itemList = Singleton<GameManager>.Instance.HongBaoMgr.GetItemListByType(HongBaoClickType.Main);
            int totalCount = itemList.Count;
            // Example: 7 packets in 3 columns give (7-1)/3 = 2, so rows 0 to 2. 6 packets give 1,
            // so two full rows. An empty list gives -1, meaning no rows.
            int maxIndex = totalCount == 0 ? -1 : (totalCount - 1) / _columnCount;
            // With an unchanged row count the existing rows are force-refreshed, so new data still
            // reaches them. A changed count goes through the MaxIndex setter instead.
            if (rankContent.MaxIndex == maxIndex) {
                rankContent.ForceUpdateItemList();
            }
            else {
                rankContent.MaxIndex = maxIndex;
            }
        }
    }
    /// <summary>
    /// Does nothing unless the panel is open, so HongBaoMgr's close event has no effect while it is
    /// hidden.
    /// </summary>
    private void ClosePanel() {
        if (_openClose.IsOpened) {
            MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
            if (manager != null) {
                manager.ClosePanel(PanelType.HongBaoPanel);
            }
        }
    }
    /// <summary>
    /// The record request goes out before the second panel opens; that panel reads its lists from
    /// HongBaoMgr itself.
    /// </summary>
    private void ReceviRecordClick() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.HongBaoMgr.ReqReceviRecord();
        hongBaoReciveAndSendPanel.Open();
    }
    private void RefeshClick() {
        //这里就是发包了
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.HongBaoMgr.ReqRefesh();
    }
    private void RechageClick() {
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(0);
    }
    /// <summary>
    /// When HongBaoMgr.IsOpen is false, nothing is redrawn and CurClickTpe is left as it was.
    /// Otherwise the counter and list are first drawn from current data, then ReqRefesh asks for
    /// newer data, and the click type is set back to Main.
    /// </summary>
    private void OnOpenStart(object param) {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(!gameMgr.HongBaoMgr.IsOpen) {
            return;
        }
        UpdateTime();
        UpdateItems();

        gameMgr.HongBaoMgr.ReqRefesh();

        gameMgr.HongBaoMgr.CurClickTpe = HongBaoClickType.Main;//一进来是大厅的状态
        scrollView.ResetPosition();
    }

    private void UpdateTime() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Shows LeftCount/TotalCount; for example, 3 and 10 give "3/10".
        time.text = gameMgr.HongBaoMgr.LeftCount.ToString() + "/" + gameMgr.HongBaoMgr.TotalCount.ToString();
    }
    private void OnRechargePanelClose() {
        if(!_openClose.IsOpened) {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.HongBaoMgr.ReqRefesh();
    }

    /// <summary>
    /// Closes this panel through MainSceneUIManager, like ClosePanel but without the IsOpened
    /// check.
    /// </summary>
    public void OpenMainPanel() {
        MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
        if (manager != null) {
            manager.ClosePanel(PanelType.HongBaoPanel);
        }
    }
    /// <summary>
    /// Detaches the open-start, wrap-content and HongBaoMgr handlers added in Awake. The null
    /// checks cover references that are already gone.
    /// </summary>
    void OnDestroy() {
        if (_openClose != null) {
            _openClose.OnOpenStartEvent -= OnOpenStart;
        }
        if (rankContent != null) {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.HongBaoMgr.InitEvent -= UpdateItems;
            gameMgr.HongBaoMgr.OnHongBaoCloseEvent -= ClosePanel;
            gameMgr.HongBaoMgr.OnUpdateTimesEvent -= UpdateTime;
        }
    }
}
