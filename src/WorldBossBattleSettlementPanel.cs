/*
 * Shows each character's fight result at settlement in a recycling wrap content. The wrap content
 * reports its item transforms through OnInitItemList and OnAddItemEvent, and those are mirrored
 * into a list indexed by wrap index. onInitializeItem then binds fight data entry realIndex to the
 * item at wrapIndex. Opening resizes or refreshes the list from the manager's fight data, and
 * finishing the close returns to the main scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossBattleSettlementPanel : MonoBehaviour
{
    public UIWrapContent fightIconWrapContent;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Must stay in the same order as the wrap content's ItemList, because OnInitRankInfoItem
    /// indexes it by wrapIndex.
    /// </summary>
    private List<WorldBossBattleSettlmentIcon> _fightIconList = new List<WorldBossBattleSettlmentIcon>();

    private void Awake()
    {
        if (fightIconWrapContent == null && Global.DEBUG)
            Debug.LogWarning("WorldBossBattleSettlementPanel bind null!");

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseFinishedEvent += OnClosePanel;

        fightIconWrapContent.onInitializeItem += OnInitRankInfoItem;
        fightIconWrapContent.OnInitItemList += OnInitRankInfoList;
        fightIconWrapContent.OnAddItemEvent += OnAddRankInfo;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseFinishedEvent -= OnClosePanel;
        }
        if (fightIconWrapContent != null)
        {
            fightIconWrapContent.onInitializeItem -= OnInitRankInfoItem;
            fightIconWrapContent.OnInitItemList -= OnInitRankInfoList;
            fightIconWrapContent.OnAddItemEvent -= OnAddRankInfo;
        }
    }

    void OnAddRankInfo(Transform arg1)
    {
        WorldBossBattleSettlmentIcon go = arg1.GetComponent<WorldBossBattleSettlmentIcon>();
        _fightIconList.Add(go);
    }

    void OnInitRankInfoList()
    {
        // The list is cleared and rebuilt so that positions match ItemList even if items were
        // added before.
        _fightIconList.Clear();
        List<Transform> itemList = fightIconWrapContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform go = itemList[i];
            WorldBossBattleSettlmentIcon nItem = go.GetComponent<WorldBossBattleSettlmentIcon>();
            _fightIconList.Add(nItem);
        }
    }

    void OnInitRankInfoItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Items initialised while the panel is closed keep their old content; FlushMyFightList on
        // open brings them up to date.
        if (_openClosePanel.IsOpened)
        {
            List<WorldBossFightData> fightDataList = GameManager.Instance.WorlBossMgr.FightDataList;
            _fightIconList[wrapIndex].SetFightSourceInfo(fightDataList[realIndex]);
        }
    }

    void FlushMyFightList()
    {
        List<WorldBossFightData> fightDataList = GameManager.Instance.WorlBossMgr.FightDataList;

        if (fightDataList.Count == 0 && Global.LOG)
            Debug.Log("WorldBossPrePanel FightDataList is zero!");

        // MaxIndex is the last data index, e.g. 4 entries give 3 and an empty list gives -1. When
        // the count is unchanged, the visible rows are refreshed with ForceUpdateItemList;
        // otherwise MaxIndex is reassigned to the new last index.
        if (fightIconWrapContent.MaxIndex == fightDataList.Count - 1)
        {
            fightIconWrapContent.ForceUpdateItemList();
        }
        else
        {
            fightIconWrapContent.MaxIndex = fightDataList.Count - 1;
        }

    }
    void OnPanelStartOpen(object param)
    {
        FlushMyFightList();
    }

    /// <summary>
    /// Runs after the close has finished, so leaving the scene follows the closing of the panel.
    /// </summary>
    void OnClosePanel()
    {
        SceneSingleton<WorldBossHudManager>.Instance.GoToMainScene();
    }
}
