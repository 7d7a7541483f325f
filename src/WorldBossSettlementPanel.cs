/*
 * Shows the world boss settlement: the player's own rank entry, the final-attack entry, and a
 * scrolling rank list built on a UIWrapContent. The wrap content reports its item transforms
 * through its list-init and add events. These are mirrored in _fightRankList so each wrap slot
 * maps to a WorldBossFightSourceItem, and the item-init callback then fills slot wrapIndex with
 * rank realIndex. Everything refreshes on open start and on the manager's init and rank-changed
 * events, but only while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossSettlementPanel : MonoBehaviour {

    public UIButton btnClose;
    public UIWrapContent fightRankWrapContent;
    public WorldBossFightSourceItem myFightSource;
    public WorldBossFightSourceItem finalFightSource;
    public Transform noRanking;
    public Transform noFinalAttack;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Indexed by wrap slot, in the order given by the wrap content's ItemList, followed by any
    /// items added later.
    /// </summary>
    private List<WorldBossFightSourceItem> _fightRankList = new List<WorldBossFightSourceItem>();

    void Awake() {
        if (btnClose == null || fightRankWrapContent == null || myFightSource == null
            || finalFightSource == null || noRanking == null || noFinalAttack == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("worldbosssettlementPanel bind null!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        btnClose.onClick.Add(new EventDelegate(OnClosePanel));
        WorldBossMgr mgr = Singleton<GameManager>.Instance.WorlBossMgr;
        mgr.InitEvent += OnFinalFightRankListChange;
        mgr.FightRankListChangedEvent += OnFinalFightRankListChange;
        fightRankWrapContent.onInitializeItem += OnInitRankInfoItem;
        fightRankWrapContent.OnInitItemList += OnInitRankInfoList;
        fightRankWrapContent.OnAddItemEvent += OnAddRankInfo;
    }

    void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        fightRankWrapContent.onInitializeItem -= OnInitRankInfoItem;
        fightRankWrapContent.OnInitItemList -= OnInitRankInfoList;
        fightRankWrapContent.OnAddItemEvent -= OnAddRankInfo;
        WorldBossMgr mgr = Singleton<GameManager>.Instance.WorlBossMgr;
        if (mgr != null) {
            mgr.InitEvent -= OnFinalFightRankListChange;
            mgr.FightRankListChangedEvent -= OnFinalFightRankListChange;
        }
    }

    private void OnPanelStartOpen(object param) {
        OnFinalFightRankListChange();
    }

    private void OnClosePanel() {
        _openClosePanel.ClosePanel();
    }

    private void OnAddRankInfo(Transform arg1) {
        // Each added transform must carry a WorldBossFightSourceItem, which is appended as the
        // next slot.
        WorldBossFightSourceItem item = arg1.GetComponent<WorldBossFightSourceItem>();
        _fightRankList.Add(item);
    }

    private void OnInitRankInfoList() {
        // The list is rebuilt from scratch so the slot order matches the wrap content's current
        // ItemList.
        _fightRankList.Clear();
        List<Transform> itemList = fightRankWrapContent.ItemList;
        for(int i = 0; i < itemList.Count; ++i) {
            Transform item = itemList[i];
            WorldBossFightSourceItem worldBossItem = item.GetComponent<WorldBossFightSourceItem>();
            _fightRankList.Add(worldBossItem);
        }
    }

    private void OnInitRankInfoItem(GameObject go, int wrapIndex, int realIndex) {
        // Rows are filled only while the panel is open, and realIndex must fall inside
        // FightRankList.
        if (_openClosePanel.IsOpened) {
            List<WorldBossRank> rankList = Singleton<GameManager>.Instance.WorlBossMgr.FightRankList;
            _fightRankList[wrapIndex].SetFightSourceInfo(rankList[realIndex]);
        }
    }

    public void OnFinalFightRankListChange() {
        if (!_openClosePanel.IsOpened ) {
            return;
        }
        // Both placeholders are hidden first, and only the one whose entry is missing is shown
        // again.
        noRanking.gameObject.SetActive(false);
        noFinalAttack.gameObject.SetActive(false);
        WorldBossMgr mgr = Singleton<GameManager>.Instance.WorlBossMgr;
        // A null MyRank means the player has no rank, so the entry is replaced by the noRanking
        // placeholder.
        if (mgr.MyRank != null) {
            myFightSource.SetFightSourceInfo(mgr.MyRank);
            myFightSource.gameObject.SetActive(true);            
        } else {
            myFightSource.gameObject.SetActive(false);
            noRanking.gameObject.SetActive(true);
        }

        if (mgr.LastAttackRank != null) {
            finalFightSource.SetFightSourceInfo(mgr.LastAttackRank);
            finalFightSource.gameObject.SetActive(true);
        } else {
            finalFightSource.gameObject.SetActive(false);
            noFinalAttack.gameObject.SetActive(true);
        }

        List<WorldBossRank> fightRankList = mgr.FightRankList;
        if (fightRankList.Count == 0 && Global.LOG) {
            Debug.Log("WorldBossPrePanel fightRankList is zero!");
        }
        // MaxIndex is the count minus one, so an empty list gives -1 and 10 ranks give 9. When it
        // already matches, ForceUpdateItemList refreshes the visible rows; otherwise the new
        // MaxIndex is assigned.
        if (fightRankWrapContent.MaxIndex == fightRankList.Count - 1) {
            fightRankWrapContent.ForceUpdateItemList();
        } else {
            fightRankWrapContent.MaxIndex = fightRankList.Count - 1;
        }
    }
}
