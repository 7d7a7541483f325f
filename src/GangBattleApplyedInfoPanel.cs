/*
 * Shows the sign-up entries of either the player's gang or the opposing gang in a recycled
 * UIWrapContent list. The bool open parameter chooses which GangBattleMgr list is read.
 * UpdateApplyInfo sets MaxIndex from that list's count, and the wrap content calls OnUpdateItem
 * for each shown row with wrapIndex (the pooled row) and realIndex (the data entry). _applyList
 * mirrors the wrap content's row transforms through OnInitItemList and OnAddItem, so wrapIndex can
 * index it directly.
 */
using UnityEngine;
using System.Collections.Generic;

// 帮派战报名信息列表
[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleApplyedInfoPanel : MonoBehaviour 
{
    public UIWrapContent wrapApply;
    public GangBattleApplyedItem curReward;
    public UILabel labelDescription;
    public string[] crownSpriteList;

    private OpenClosePanel _openClosePanel;
    private bool _isSelf;
    private List<GangBattleApplyedItem> _applyList = new List<GangBattleApplyedItem>();

    void Awake()
    {
        // crownSpriteList is expected to hold three sprite names; other counts are only logged in
        // debug builds.
        if (wrapApply == null || curReward == null || crownSpriteList.Length != 3 || labelDescription == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangBattleApplyedInfoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        wrapApply.onInitializeItem += OnUpdateItem;
        wrapApply.OnInitItemList += OnInitItemList;
        wrapApply.OnAddItemEvent += OnAddItem;

        Singleton<GameManager>.Instance.GangBattleMgr.ApplyedFightTimesChangedEvent += OnApplyedFightTimesChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        if (wrapApply != null)
        {
            wrapApply.onInitializeItem -= OnUpdateItem;
            wrapApply.OnInitItemList -= OnInitItemList;
            wrapApply.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GangBattleMgr.ApplyedFightTimesChangedEvent -= OnApplyedFightTimesChanged;
        }
    }

    void OnOpenStart(object param)
    {
        // An unboxing cast: a null parameter throws NullReferenceException, and a parameter that
        // is not a bool throws InvalidCastException.
        _isSelf = (bool)param;

        UpdateApplyInfo();
        UpdateDescription();
    }

    void OnApplyedFightTimesChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateApplyInfo();
    }

    void UpdateDescription()
    {
        // Despite its name, this holds the localized text itself; a period not listed below leaves
        // the label empty.
        string descriptionKey = string.Empty;
        switch (Singleton<GameManager>.Instance.GangBattleMgr.BattlePeriod)
        {
            case GangBattleMgr.Period.Apply:
                descriptionKey = LanUtil.GetLanStr(4545);
                break;
            case GangBattleMgr.Period.Prepare:
                descriptionKey = LanUtil.GetLanStr(4546);
                break;
            case GangBattleMgr.Period.Fight:
                descriptionKey = LanUtil.GetLanStr(4547);
                break;
            case GangBattleMgr.Period.Finish:
                descriptionKey = LanUtil.GetLanStr(4548);
                break;
        }

        labelDescription.text = descriptionKey;
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
            return;

        var gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // realIndex must be within the chosen list, which MaxIndex keeps true as long as the count
        // has not changed since UpdateApplyInfo.
        GangBattleFighterInfo info = _isSelf ? gangBattleMgr.ApplyedInfos[realIndex] : gangBattleMgr.OppoApplyedInfos[realIndex];
        string spriteName = null;
        if (gangBattleMgr.BattlePeriod == GangBattleMgr.Period.Finish)
        {
            // Crowns appear only in the Finish period, and only for realIndex values below
            // crownSpriteList.Length; later rows get null, which hides the crown.
            spriteName = realIndex < crownSpriteList.Length ? crownSpriteList[realIndex] : null;
        }

        // Own-gang and opponent base info use differently cased members, so each field is read
        // with its own branch.
        string serverName = _isSelf ? gangBattleMgr.SelfGangBaseInfo.ServerName : gangBattleMgr.OpponentGangBaseInfo.serverName;
        string gangName = _isSelf ? gangBattleMgr.SelfGangBaseInfo.GangName : gangBattleMgr.OpponentGangBaseInfo.gangName;
        int gangLevel = _isSelf ? gangBattleMgr.SelfGangBaseInfo.GangLevel : gangBattleMgr.OpponentGangBaseInfo.gangLevel;
        // wrapIndex selects the pooled row component, while info comes from realIndex.
        _applyList[wrapIndex].SetApplyInfo(info, serverName, gangName, gangLevel, spriteName);
    }

    void OnInitItemList()
    {
        // The list is rebuilt from scratch so its order matches wrapApply.ItemList.
        _applyList.Clear();

        var list = wrapApply.ItemList;
        for (int i = 0; i < list.Count; i++)
        {
            Transform item = list[i];
            GangBattleApplyedItem applyItem = item.GetComponent<GangBattleApplyedItem>();
            _applyList.Add(applyItem);
        }
    }

    void OnAddItem(Transform item)
    {
        GangBattleApplyedItem applyItem = item.GetComponent<GangBattleApplyedItem>();
        _applyList.Add(applyItem);
    }

    void UpdateApplyInfo()
    {
        var gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        int count = _isSelf ? gangBattleMgr.ApplyedInfos.Count : gangBattleMgr.OppoApplyedInfos.Count;
        // MaxIndex is count minus one: five entries give 4, and an empty list gives -1. When the
        // count is unchanged, ForceUpdateItemList is called to redraw the rows with the new data.
        if (wrapApply.MaxIndex == (count - 1))
        {
            wrapApply.ForceUpdateItemList();
        }
        else
        {
            wrapApply.MaxIndex = count - 1;
        }
    }
}
