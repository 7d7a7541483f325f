/*
 * One row of the received/sent grid. UpdateItems spreads a data row over itemList's columns. Each
 * row also listens to HongBaoMgr's detail event, subscribing in Awake and unsubscribing in
 * OnDestroy, and opens mainTipsPanel with a HongBaoDetailParam.
 */
using System.Collections.Generic;
using UnityEngine;

public class HongBaoRowItem : MonoBehaviour {
    public OpenClosePanel mainTipsPanel;
    private int hongBaoID;
    public List<HongBaoReciveAndSendItem> itemList;
    public List<HongBaoReciveAndSendItem> ItemList {
        get {
            return itemList;
        }
    }
    void Awake() {
        if (mainTipsPanel == null || itemList==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HongBaoRowItem bind error");
            }
        }
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        gameMgr.OnOpenDetailEvent += OnOpenDetail;
    }
    /// <summary>
    /// Only the Recive and Send click types open the panel; Main is ignored, so details open only
    /// from the received/sent view.
    /// </summary>
    private void OnOpenDetail() {
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        if (gameMgr.CurClickTpe == HongBaoClickType.Recive || gameMgr.CurClickTpe == HongBaoClickType.Send) {
            HongBaoDetailParam param;
            param = new HongBaoDetailParam();
            param.hongbaoId = hongBaoID;
            param.hongbaoClick = gameMgr.CurClickTpe;
            mainTipsPanel.Open(false, param);    
        }
    }
    /// <summary>
    /// Row realIndex covers entries from realIndex*columnCount onward. For example, with 3 columns
    /// row 2 reads entries 6, 7 and 8, and any column past the end of the list is hidden.
    /// </summary>
    public void UpdateItems(List<MainRedPacketInfo> itemInfoList, int realIndex) {
        int columnCount = itemList.Count;
        int realIndexOffset = realIndex * columnCount;

        for (int i = 0; i < columnCount; i++) {
            int infoIndex = realIndexOffset + i;
            HongBaoReciveAndSendItem item = itemList[i];
            if (infoIndex >= itemInfoList.Count) {
                item.gameObject.SetActive(false);
            } else {
                item.gameObject.SetActive(true);
                MainRedPacketInfo info = itemInfoList[infoIndex];
                item.UpdateRankInfo(info);
            }
        }
    }

    private void OnDestroy() {
        HongBaoMgr gameMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        gameMgr.OnOpenDetailEvent -= OnOpenDetail;
    }
}
