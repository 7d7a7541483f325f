/*
 * Fills two scrolling text lists, one for the public pool reward broadcasts and one for the
 * player's own rewards, and shows the player's total. Both lists are rebuilt when the panel starts
 * opening and on each time-update event from the reward manager. The public-change and self-change
 * events each rebuild only their own list. Every refresh outside opening is skipped while the
 * panel is closed, so the opening rebuild always starts from current data.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MillionRewardInfoPanel : MonoBehaviour {
    public UITextList labelPublicReward;
    public UITextList labelSelfReward;
    public GameObject labelNoPublicReward;
    public GameObject labelNoSelfReward;

    public UILabel labelTotalRewardNum;

    private OpenClosePanel _selfOpenClose;

    private void Awake() {
        // Missing bindings are only logged, and setup continues.
        if (labelPublicReward == null || labelSelfReward == null || labelTotalRewardNum == null || labelNoPublicReward == null || labelNoSelfReward == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionRewardInfoPanel component not bind!");
            }
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelOpenStart;

        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        mgr.PoolRewardInfoChangedEvent += OnPoolRewardInfoChanged;
        mgr.SelfPoolRewardInfoChangedEvent += OnSelfPoolRewardInfoChanged;
        mgr.PoolRewardTimeUpdateEvent += OnPoolRewardTimeUpdate;
    }

    private void OnDestroy() {
        if (_selfOpenClose != null) {
            _selfOpenClose.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.MillionLuckMgr.PoolRewardInfoChangedEvent -= OnPoolRewardInfoChanged;
            gameMgr.MillionLuckMgr.SelfPoolRewardInfoChangedEvent -= OnSelfPoolRewardInfoChanged;
            gameMgr.MillionLuckMgr.PoolRewardTimeUpdateEvent -= OnPoolRewardTimeUpdate;
        }
    }

    private void OnPanelOpenStart(object param) {
        UpdatePublicRewardInfo();
        UpdateSelfRewardInfo();
    }

    private void OnPoolRewardTimeUpdate() {
        // only update when panel is opened
        if (!_selfOpenClose.IsOpened) {
            return;
        }

        // Rebuilding both lists formats each entry's passed time again, which keeps the displayed
        // times current.
        UpdatePublicRewardInfo();
        UpdateSelfRewardInfo();
    }

    private void OnPoolRewardInfoChanged() {
        // 如果此面板没有打开则不刷新蓝图共享中奖情况
        if (!_selfOpenClose.IsOpened) {
            return;
        }

        UpdatePublicRewardInfo();
    }

    private void UpdatePublicRewardInfo() {
        // Clearing first makes each call a full rebuild rather than an append.
        labelPublicReward.Clear();

        List<MillionPoolRewardInfo> infoList = Singleton<GameManager>.Instance.MillionLuckMgr.PoolRewardInfo;
        for (int i = 0; i < infoList.Count; ++i) {
            string desc = GetRewardDescription(infoList[i], true);
            labelPublicReward.Add(desc);
        }

        UIScrollBar scrollBar = labelPublicReward.scrollBar as UIScrollBar;
        // A bar size of exactly 1 means the whole list fits, so the bar is hidden; any smaller
        // size shows it.
        scrollBar.alpha = scrollBar.barSize == 1.0f ? 0 : 1;

        // The empty-state label is shown only when the list has no entries.
        labelNoPublicReward.SetActive(infoList.Count == 0);
    }

    /// <summary>
    /// Public entries include the server and player names. Own entries use a shorter format with
    /// only the item, the amount and the time. Both resolve the item name through the item config
    /// by id.
    /// </summary>
    private static string GetRewardDescription(MillionPoolRewardInfo info, bool isPublic) {
        string time = StringBuilderExtension.FormatPassedTime(info.Seconds);
        string itemName = LanUtil.GetLanStr(Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemId).ItemName);

        if (isPublic) {
            return string.Format(LanUtil.GetLanStr(LanConstants.MILLION_RESULT_104001), info.ServerName, info.PlayerName, itemName, 
                info.ItemNum, time);
        }
        return string.Format(LanUtil.GetLanStr(LanConstants.MILLION_RESULT_104008), 
            itemName, info.ItemNum, time);
    }

    private void OnSelfPoolRewardInfoChanged() {
        // 如果此面板没有打开则不刷新蓝图共享中奖情况
        if (!_selfOpenClose.IsOpened) {
            return;
        }

        UpdateSelfRewardInfo();
    }

    private void UpdateSelfRewardInfo() {
        labelSelfReward.Clear();

        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        List<MillionPoolRewardInfo> infoList = mgr.PoolRewardSelfInfos;
        for (int i = 0; i < infoList.Count; ++i) {
            string desc = GetRewardDescription(infoList[i], false);
            labelSelfReward.Add(desc);
        }

        UIScrollBar scrollBar = labelSelfReward.scrollBar as UIScrollBar;
        scrollBar.alpha = scrollBar.barSize == 1.0f ? 0 : 1;

        // The total comes from SelfSoulCount, not from the number of entries listed above.
        labelTotalRewardNum.text = string.Format(LanUtil.GetLanStr(LanConstants.MILLION_RESULT_5910), mgr.SelfSoulCount);

        labelNoSelfReward.SetActive(infoList.Count == 0);
    }
}
