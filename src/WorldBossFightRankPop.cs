/*
 * Popup showing world boss fight ranking: the player's own entry, the last-attack entry and a
 * scrolling rank list in a recycling wrap content. It refreshes on open and on the manager's
 * InitEvent, but the event refresh only runs while the popup is open. The wrap content's item
 * transforms are mirrored into a list so that onInitializeItem can bind rank realIndex to the item
 * at wrapIndex. The close button closes the popup, and the start of any close returns to the main
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossFightRankPop : MonoBehaviour
{
    public UIButton btnClose;
    public UIWrapContent fightRankWrapContent;
    public WorldBossFightSourceItem myFightSource;
    public WorldBossFightSourceItem finalFightSource;
    public Transform noRanking;
    public Transform noFinalAttack;
    public OpenClosePanel changeCharacterPanel;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Kept in the same order as the wrap content's ItemList, because OnInitRankInfoItem indexes it
    /// by wrapIndex.
    /// </summary>
    private List<WorldBossFightSourceItem> _fightRankList = new List<WorldBossFightSourceItem>();

    void Awake()
    {
        if (btnClose == null || fightRankWrapContent == null || myFightSource == null || finalFightSource == null || noRanking == null || noFinalAttack == null || changeCharacterPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("WorldBossFightRankPop bind null!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        // The button goes through the panel's own close, so OnPanelStartClose runs on every close.
        EventDelegate.Add(btnClose.onClick, ClosePanel);

        WorldBossMgr wdMgr = GameManager.Instance.WorlBossMgr;
        wdMgr.InitEvent += OnFinalFightRankListChange;

        fightRankWrapContent.onInitializeItem += OnInitRankInfoItem;
        fightRankWrapContent.OnInitItemList += OnInitRankInfoList;
        fightRankWrapContent.OnAddItemEvent += OnAddRankInfo;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }
        if (fightRankWrapContent)
        {
            fightRankWrapContent.onInitializeItem -= OnInitRankInfoItem;
            fightRankWrapContent.OnInitItemList -= OnInitRankInfoList;
            fightRankWrapContent.OnAddItemEvent -= OnAddRankInfo;
        }

        GameManager g = GameManager.Instance;
        if (g != null)
            g.WorlBossMgr.InitEvent -= OnFinalFightRankListChange;
    }

    void OnPanelStartOpen(object param)
    {
        // Opening reuses the event handler so both paths draw the same way.
        OnFinalFightRankListChange();
    }

    void ClosePanel()
    {
        _openClosePanel.ClosePanel();
    }

    /// <summary>
    /// Any close, by the button or otherwise, leaves for the main scene as soon as it starts.
    /// </summary>
    void OnPanelStartClose()
    {
        SceneSingleton<WorldBossHudManager>.Instance.GoToMainScene();
    }
    void OnAddRankInfo(Transform arg1)
    {
        WorldBossFightSourceItem item = arg1.GetComponent<WorldBossFightSourceItem>();
        _fightRankList.Add(item);
    }

    void OnInitRankInfoList()
    {
        // Rebuilt from scratch so positions match ItemList.
        _fightRankList.Clear();
        List<Transform> itemList = fightRankWrapContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform go = itemList[i];
            WorldBossFightSourceItem nItem = go.GetComponent<WorldBossFightSourceItem>();
            _fightRankList.Add(nItem);
        }
    }

    void OnInitRankInfoItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Items initialised while closed keep old content; the open refresh brings them up to
        // date.
        if (_openClosePanel.IsOpened)
        {
            List<WorldBossRank> fightRankList = GameManager.Instance.WorlBossMgr.FightRankList;
            _fightRankList[wrapIndex].SetFightSourceInfo(fightRankList[realIndex]);
        }
    }

    void OnFinalFightRankListChange()
    {
        // Ignored while closed, since opening calls this again.
        if (!_openClosePanel.IsOpened) return;
        // Both placeholders are hidden first, and each is shown again only when its entry is
        // missing below.
        noRanking.gameObject.SetActive(false);
        noFinalAttack.gameObject.SetActive(false);

        WorldBossMgr wd = GameManager.Instance.WorlBossMgr;
        // Without an own rank, the row is hidden and the noRanking placeholder is shown in its
        // place.
        if (wd.MyRank != null)
        {
            myFightSource.SetFightSourceInfo(wd.MyRank);
            myFightSource.gameObject.SetActive(true);
        }
        else
        {
            myFightSource.gameObject.SetActive(false);
            noRanking.gameObject.SetActive(true);
        }

        // The last-attack row follows the same rule, using the noFinalAttack placeholder.
        if (wd.LastAttackRank != null)
        {
            finalFightSource.SetFightSourceInfo(wd.LastAttackRank);
            finalFightSource.gameObject.SetActive(true);
        }
        else
        {
            finalFightSource.gameObject.SetActive(false);
            noFinalAttack.gameObject.SetActive(true);
        }


        List<WorldBossRank> fightRankList = wd.FightRankList;

        if (fightRankList.Count == 0 && Global.LOG)
            Debug.Log("WorldBossPrePanel fightRankList is zero!");

        // MaxIndex is the last rank index, e.g. 10 ranks give 9 and none give -1. When the count
        // is unchanged, the visible rows are refreshed with ForceUpdateItemList; otherwise
        // MaxIndex is reassigned.
        if (fightRankWrapContent.MaxIndex == fightRankList.Count - 1)
        {
            fightRankWrapContent.ForceUpdateItemList();
        }
        else
        {
            fightRankWrapContent.MaxIndex = fightRankList.Count - 1;
        }

    }
}
