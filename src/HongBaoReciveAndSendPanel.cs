/*
 * Panel with two wrap lists. One is the received/sent packet grid, rankContent, whose rows are
 * HongBaoRowItem with _columnCount columns each. The other is the active list, activeRankContent,
 * with one HongBaoActiveItem per row. The type field decides which HongBaoMgr list fills the grid
 * and the summary labels. The two tab handlers switch type and copy it into
 * HongBaoMgr.CurClickTpe. On open the panel starts on the Send tab and redraws everything.
 * ReciveAndSendEvent redraws the grid and summary, and OnHongBaoActiveEvent redraws the active
 * list. Closing sets CurClickTpe back to Main.
 */
using System.Collections.Generic;
using UnityEngine;

public class HongBaoReciveAndSendPanel : MonoBehaviour {
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public Transform rowItem;
    private OpenClosePanel _openClose;
    public UIButton recvieBtn;
    public UIButton sendBtn;
    public UIButton closeBtn;
    /// <summary>
    /// Key passed to GetItemListByType and tested in UpdateMainInfo. It holds the enum's zero value
    /// until OnOpenStart switches it to Send.
    /// </summary>
    private HongBaoClickType type;
    private int _columnCount;
    private List<HongBaoRowItem> _rowItemList = new List<HongBaoRowItem>();
    public UIWrapContent activeRankContent;
    public UIScrollView activeScrollView;
    /// <summary>
    /// Pooled active-list components in activeRankContent.ItemList order, looked up by wrapIndex.
    /// </summary>
    private List<HongBaoActiveItem> _rankActiveItemList = new List<HongBaoActiveItem>();

    public UILabel soulNum;
    public UILabel reciveOrSendNum;//收到的红包数目或者发出的红包个数
    public UILabel bestNum;
    public UISprite shouFaSpr;
    public UILabel noLabel;
    /// <summary>
    /// Sprite names put on shouFaSpr: faName in Send mode, shouName in Recive mode.
    /// </summary>
    public string faName;
    public string shouName;

    private UISprite recvieSpr;
    private UISprite sendSpr;
    void Awake() {
        if (shouFaSpr==null || rankContent == null || scrollView == null  || rowItem == null || recvieBtn==null || sendBtn == null || closeBtn==null || activeRankContent == null
           || activeScrollView == null || soulNum == null || reciveOrSendNum == null || bestNum == null || noLabel == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HongBaoReciveAndSendPanel bind error");
            }
        }

        EventDelegate.Add(recvieBtn.onClick, OnRecvieClick);
        EventDelegate.Add(sendBtn.onClick, OnSendClick);
        EventDelegate.Add(closeBtn.onClick, OnClose);

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
        activeRankContent.onInitializeItem += ActiveOnInitializeItem;
        activeRankContent.OnInitItemList += ActiveOnInitItemList;
        activeRankContent.OnAddItemEvent += ActiveOnAddItem;
        gameMgr.HongBaoMgr.OnHongBaoActiveEvent += UpdateRankInfo;
        gameMgr.HongBaoMgr.ReciveAndSendEvent += UpdateItems;
        gameMgr.HongBaoMgr.ReciveAndSendEvent += UpdateMainInfo;
        _columnCount = rowItem.childCount;
        // The buttons' own sprites mark the selected tab: full white for the chosen one, 0.5 grey
        // for the other.
        recvieSpr = recvieBtn.gameObject.transform.GetComponent<UISprite>();
        sendSpr = sendBtn.gameObject.transform.GetComponent<UISprite>();
        

    }

    /// <summary>
    /// One active entry per row, so realIndex indexes HongBaoActiveList directly, unlike the
    /// column-split grid.
    /// </summary>
    private void ActiveOnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        if(_openClose.IsOpened) {
            HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
            List<HongBaoActive> list = gameMgr.HongBaoActiveList;
            _rankActiveItemList[wrapIndex].UpdateRankInfo(list[realIndex]);
        }
    }
    private void ActiveOnInitItemList() {
        _rankActiveItemList.Clear();
        List<Transform> itemList = activeRankContent.ItemList;
        for(int i = 0; i < itemList.Count; i++) {
            Transform item = itemList[i];
            HongBaoActiveItem component = item.GetComponent<HongBaoActiveItem>();
            _rankActiveItemList.Add(component);
        }
    }
    private void ActiveOnAddItem(Transform item) {
        HongBaoActiveItem activeItem = item.GetComponent<HongBaoActiveItem>();
        _rankActiveItemList.Add(activeItem);
    }
    private void UpdateRankInfo() {
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        int totalCount = gameMgr.HongBaoActiveList.Count;//拿到totalCount
        // With one entry per row, the last index is count - 1; for example, 5 entries give 4 and
        // an empty list gives -1. Unlike UpdateItems, this runs even while the panel is closed.
        if(activeRankContent.MaxIndex == totalCount - 1) {
            activeRankContent.ForceUpdateItemList();
        } else {
            activeRankContent.MaxIndex = totalCount - 1;
        }
    }
    /// <summary>
    /// The current type decides whether the received or the sent list fills the row.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        if (_openClose.IsOpened) {
            HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
            List<MainRedPacketInfo> recvieList = gameMgr.GetItemListByType(type);

            _rowItemList[wrapIndex].UpdateItems(recvieList, realIndex);
            
        }
    }
    /// <summary>
    /// _rowItemList is kept in ItemList order because OnInitializeItem indexes it by wrapIndex.
    /// </summary>
    private void OnInitItemList() {
        _rowItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++) {
            Transform item = itemList[i];
            HongBaoRowItem rowItem = item.GetComponent<HongBaoRowItem>();
            _rowItemList.Add(rowItem);
        }
    }
    private void OnAddItem(Transform item) {
        HongBaoRowItem rowItem = item.GetComponent<HongBaoRowItem>();
        _rowItemList.Add(rowItem);
    }
    /// <summary>
    /// Does nothing while the panel is closed. noLabel is shown with a LanUtil text whenever the
    /// selected list is empty.
    /// </summary>
    private void UpdateItems() {
        if (_openClose.IsOpened) {
            HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
            List<MainRedPacketInfo> recvieList = gameMgr.GetItemListByType(type);
            int totalCount = recvieList.Count;
            
            if (totalCount == 0) {
                noLabel.text = LanUtil.GetLanStr(101481);
                noLabel.gameObject.SetActive(true);
            } else {
                noLabel.gameObject.SetActive(false);
            }
            
            // Example: 5 entries in 2 columns give (5-1)/2 = 2, so rows 0 to 2. The last row hides
            // its spare column in HongBaoRowItem.UpdateItems. 0 entries give -1.
            int maxIndex = totalCount == 0 ? -1 : (totalCount - 1) / _columnCount;
            if (rankContent.MaxIndex == maxIndex) {
                rankContent.ForceUpdateItemList();
            } else {
                rankContent.MaxIndex = maxIndex;
            }
        }
    }

	/// <summary>
	/// Resetting CurClickTpe to Main makes HongBaoRowItem.OnOpenDetail ignore later detail events.
	/// </summary>
	private void OnClose() {
        _openClose.Close();
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        gameMgr.CurClickTpe = HongBaoClickType.Main;
    }
    /// <summary>
    /// OnSendClick selects the Send tab: it sets type, CurClickTpe and the tab tints. The grid,
    /// active list and summary are then redrawn, and both scroll views return to their start.
    /// </summary>
    private void OnOpenStart(object param) {
        
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        OnSendClick();

        UpdateItems();
        UpdateRankInfo();
        UpdateMainInfo();
        activeScrollView.ResetPosition();
        scrollView.ResetPosition();
        
    }

    /// <summary>
    /// The summary comes from HongBaoSelfList; a null value shows zeros. Recive mode shows
    /// ReceiveGold, ReceiveCount and ReceiveBestCount and shows bestNum. Send mode shows SendGold
    /// and SendCount and hides bestNum. Any other type leaves the labels unchanged.
    /// </summary>
    private void UpdateMainInfo() {
        HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        SelfRedPacketInfo info = hongBaoMgr.HongBaoSelfList;
        if(type==HongBaoClickType.Recive) {
            if(info==null) {
                soulNum.text = "0";
                // The null case formats the same LanUtil strings with 0, so both cases share one
                // layout.
                reciveOrSendNum.text = string.Format(LanUtil.GetLanStr(101474), 0);
                bestNum.gameObject.SetActive(true);
                bestNum.text = string.Format(LanUtil.GetLanStr(101476), 0);
            } else {
                soulNum.text = info.ReceiveGold.ToString();
                reciveOrSendNum.text = string.Format(LanUtil.GetLanStr(101474), info.ReceiveCount);
                bestNum.gameObject.SetActive(true);
                bestNum.text = string.Format(LanUtil.GetLanStr(101476), info.ReceiveBestCount);
            }
            shouFaSpr.spriteName = shouName;
        }else if(type==HongBaoClickType.Send) {
            if(info==null) {
                soulNum.text = "0";
                reciveOrSendNum.text = string.Format(LanUtil.GetLanStr(101475), 0);
                bestNum.gameObject.SetActive(false);
            } else {
                soulNum.text = info.SendGold.ToString();
                reciveOrSendNum.text = string.Format(LanUtil.GetLanStr(101475), info.SendCount);
                bestNum.gameObject.SetActive(false);
            }
            shouFaSpr.spriteName = faName;
        }

    }

    /// <summary>
    /// Both tab handlers set type before redrawing, because UpdateItems and UpdateMainInfo read it.
    /// </summary>
    private void OnRecvieClick() {
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        type = HongBaoClickType.Recive;
        gameMgr.CurClickTpe = type;
        UpdateItems();
        UpdateMainInfo();
        sendSpr.color = new Color(0.5f,0.5f,0.5f);
        recvieSpr.color = new Color(1f,1f,1f);
    }
    private void OnSendClick() {
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        type = HongBaoClickType.Send;
        gameMgr.CurClickTpe = type;
        UpdateItems();
        UpdateMainInfo();
        sendSpr.color = new Color(1f,1f,1f);
        recvieSpr.color = new Color(0.5f,0.5f,0.5f);
    }

    /// <summary>
    /// Detaches the panel, both wrap-content and HongBaoMgr handlers added in Awake, then drops the
    /// cached tab sprites.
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
        if (activeRankContent != null) {
            activeRankContent.onInitializeItem -= ActiveOnInitializeItem;
            activeRankContent.OnInitItemList -= ActiveOnInitItemList;
            activeRankContent.OnAddItemEvent -= ActiveOnAddItem;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.HongBaoMgr.OnHongBaoActiveEvent -= UpdateRankInfo;
            gameMgr.HongBaoMgr.ReciveAndSendEvent -= UpdateItems;
            gameMgr.HongBaoMgr.ReciveAndSendEvent -= UpdateMainInfo;
        }
        sendSpr = null;
        recvieSpr = null;
    }
}
