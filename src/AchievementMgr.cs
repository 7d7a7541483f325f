/*
 * Keeps the client's copy of the player's achievements in step with server messages, and derives
 * two lists from it: the list the UI shows and the list of finished achievements that can be
 * claimed. A full-list message rebuilds the dictionary and the list. Per-achievement messages
 * patch entries in place, and reward replies mark entries rewarded. Each path then re-filters and
 * re-sorts the shown list through CanShowAchievement and SortAchievement. Visibility follows
 * prerequisite chains read from the achievement config, so one entry's status can change whether
 * another entry is shown. Single-entry updates are dropped after a fresh login until the full list
 * has arrived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AchievementChange {
    NewValue,
    NewFinish,
    NewReward,
    /// <summary>
    /// Rewarded has the same underlying value as NewReward, so the two names compare equal.
    /// </summary>
    Rewarded = NewReward,
}

/// <summary>
/// Result of CanReward, checked in this order: None for an unknown id, then NotFinish, then
/// Rewarded, then NotOpen or CanReward depending on whether the achievement is currently visible.
/// </summary>
public enum AchievementRewardCheck {
    None,
    NotFinish,
    Rewarded,
    NotOpen,
    CanReward
}

public class AchievementMgr : GameSystem {
    private bool _isInitialized;

    /// <summary>
    /// Keyed by AchieveId and holding the same AchievementInfo objects as _achievementList, so an
    /// in-place update through one is seen through the other.
    /// </summary>
    private Dictionary<int, AchievementInfo> _achievementdDic = new Dictionary<int, AchievementInfo>();
    private List<AchievementInfo> _achievementList = new List<AchievementInfo>();
    /// <summary>
    /// Visible subset of _achievementList, rebuilt by FilterAchievementList and ordered by
    /// SortAchievement.
    /// </summary>
    private List<AchievementInfo> _curShowAchievementList = new List<AchievementInfo>();
    private List<AchievementInfo> _newShowAchievementsList = new List<AchievementInfo>();
    /// <summary>
    /// Ids of visible achievements whose status is Finished; HasCanFinishedAchievement is true
    /// whenever this list is non-empty.
    /// </summary>
    private List<int> _canFinishedAchievements = new List<int>();

    public event Callback<int, AchievementChange> OnAchieventmentChange;
    public event Callback OnActiveAchievementChange;

    public AchievementMgr() {
        Protocol ptl = Singleton<UnityNetWork>.Instance.Protocol;
        ptl.OnResAchievementInfosMessage += ResAchievementInfos;
        ptl.OnResAchievementInfoMessage += ResAchievementInfoMsg;
        ptl.OnResAchievementRewardMessage += ResAchievementRewardMsg;
    }

    /// <summary>
    /// Removes the handlers added in the constructor; it is skipped when the network singleton no
    /// longer exists.
    /// </summary>
    public override void Destroy() {
        var network = Singleton<UnityNetWork>.Instance;
        if (network != null) {
            Protocol ptl = Singleton<UnityNetWork>.Instance.Protocol;
            ptl.OnResAchievementInfosMessage -= ResAchievementInfos;
            ptl.OnResAchievementInfoMessage -= ResAchievementInfoMsg;
            ptl.OnResAchievementRewardMessage -= ResAchievementRewardMsg;
        }
    }

    #region GameSystem Initialization

    public override void Init() {
        ConfigManager cfgMgr = Singleton<ConfigManager>.Instance;
        cfgMgr.AchievementConfig.InitNeedAchievementDic();
    }

    public override void OnLogin(bool isInit) {
        if (!isInit) {
            return;
        }
        // Clearing the flag on a fresh login makes ResAchievementInfoMsg ignore single updates
        // until ResAchievementInfos delivers the new full list.
        _isInitialized = false;
    }

    public override void OnStart(bool isInit) {
        if (!isInit) {
            return;
        }
    }
    #endregion

    #region Message handling

    void ResAchievementInfos(Message msg) {
        ResAchievementInfosMessage res = (ResAchievementInfosMessage)msg;
        // A full snapshot replaces both collections, so entries missing from the message disappear
        // locally. Dictionary.Add throws if the message holds the same AchieveId twice.
        _achievementList.Clear();
        _achievementList.AddRange(res.GetAchieveInfo());
        _achievementdDic.Clear();
        for (int i = 0; i < _achievementList.Count; i++) {
            _achievementdDic.Add(_achievementList[i].AchieveId, _achievementList[i]);
        }
        // Filtering must come before UpdateCanActiveAchievements, because the claimable list is
        // built from the shown list.
        UpdateCurShowList();
        UpdateCanActiveAchievements();
        _isInitialized = true;
        if (OnActiveAchievementChange != null) {
            OnActiveAchievementChange();
        }
    }

    void ResAchievementInfoMsg(Message msg) {
        ResAchievementInfoMessage res = (ResAchievementInfoMessage)msg;
        AchievementInfo resInfo = res.AchieveInfo;
        if (!_isInitialized) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Achieventment list not initialized!, id: {0}.", resInfo.AchieveId));
            }
            return;
        }
        AchievementInfo info = null;
        bool isValueChanged = false;
        bool isNewFinished = false;
        bool isNewCreate = false;
        // For an existing entry, a status change to Finished counts as a new finish, and a value
        // change is only reported when the status is unchanged. Example: NotFinish→Finished with
        // value 3→5 raises NewFinish only, and NotFinish→Rewarded raises no event.
        if (this._achievementdDic.TryGetValue(resInfo.AchieveId, out info)) {
            if (info.Status != resInfo.Status) {
                if (resInfo.Status == (int)AchievementStatus.Finished) {
                    isNewFinished = true;
                }
            } else {
                if (info.Value != resInfo.Value) {
                    isValueChanged = true;
                }
            }
            // The stored object is mutated rather than replaced, so references held in
            // _curShowAchievementList and by callers stay current.
            info.Value = resInfo.Value;
            info.Status = resInfo.Status;
        } else {
            // For an unknown id, the message's own object is stored in both collections.
            _achievementdDic.Add(resInfo.AchieveId, resInfo);
            _achievementList.Add(resInfo);
            isNewCreate = true;
            if (resInfo.Status == (int)AchievementStatus.Finished) {
                isNewFinished = true;
            }
        }

        // The shown list is rebuilt only when an entry is created or newly finished.
        if (isNewFinished || isNewCreate) {
            UpdateCurShowList();
        }

        if (OnAchieventmentChange != null) {
            if (isNewFinished) {
                OnAchieventmentChange(resInfo.AchieveId, AchievementChange.NewFinish);
            } else if (isValueChanged) {
                OnAchieventmentChange(resInfo.AchieveId, AchievementChange.NewValue);
            }
        }
        // Appends to the claimable list without rebuilding it, and only if the finished
        // achievement is visible and not yet listed, so OnActiveAchievementChange fires once per
        // newly claimable id.
        if (isNewFinished && CanShowAchievement(resInfo) &&
            !_canFinishedAchievements.Contains(resInfo.AchieveId)) {
            _canFinishedAchievements.Add(resInfo.AchieveId);
            if (OnActiveAchievementChange != null) {
                OnActiveAchievementChange();
            }
        }
    }

    void ResAchievementRewardMsg(Message msg) {
        ResAchievementRewardMessage res = (ResAchievementRewardMessage)msg;
        // A non-zero Result means the server refused the claim; local state is left untouched.
        if (res.Result != 0) {
            if (Global.DEBUG) {
                Debug.LogWarning("achievement reward failed " + res.AchieveId);
            }
            return;
        }

        AchievementInfo resInfo = GetAchievementInfo(res.AchieveId);
        if (resInfo == null) {
            return;
        }
        // The entry is marked rewarded locally without waiting for an info message. This can hide
        // this entry and reveal the follow-up that needs it, so the shown list is rebuilt.
        resInfo.Status = (int)AchievementStatus.Rewarded;
        UpdateCurShowList();
        if (OnAchieventmentChange != null) {
            OnAchieventmentChange(res.AchieveId, AchievementChange.NewReward);
        }
        // Rebuilt rather than edited, so the rewarded id leaves the list and any newly visible
        // finished follow-up joins it.
        UpdateCanActiveAchievements();
        if (OnActiveAchievementChange != null) {
            OnActiveAchievementChange();
        }
    }

    #endregion

    #region Public Function

    /// <summary>
    /// Only sends the claim; the local status changes when ResAchievementRewardMsg arrives with
    /// Result 0.
    /// </summary>
    public void ReqAchievementRewardMsg(int id) {
        ReqAchievementRewardMessage reqReward = new ReqAchievementRewardMessage();
        reqReward.AchieveId = id;
        Singleton<UnityNetWork>.Instance.SendMessage(reqReward, false);
    }

    #endregion

    #region Privates

    private void UpdateCurShowList() {
        FilterAchievementList();
        _curShowAchievementList.Sort(SortAchievement);
    }

    /// <summary>
    /// Puts Finished first, then NotFinish, then every other status, and sorts each group by
    /// ascending AchieveId. Example: (5 Finished, 2 NotFinish, 1 Rewarded, 3 Finished) sorts to 3,
    /// 5, 2, 1.
    /// </summary>
    public static int SortAchievement(AchievementInfo a, AchievementInfo b) {
        if (a.Status == (int)AchievementStatus.Finished && b.Status == (int)AchievementStatus.Finished) {
            return a.AchieveId.CompareTo(b.AchieveId);
        } else if (a.Status == (int)AchievementStatus.Finished && b.Status != (int)AchievementStatus.Finished) {
            return -1;
        } else if (a.Status != (int)AchievementStatus.Finished && b.Status == (int)AchievementStatus.Finished) {
            return 1;
        } else if (a.Status == (int)AchievementStatus.NotFinish && b.Status == (int)AchievementStatus.NotFinish) {
            return a.AchieveId.CompareTo(b.AchieveId); ;
        } else if (a.Status == (int)AchievementStatus.NotFinish && b.Status != (int)AchievementStatus.NotFinish) {
            return -1;
        } else if (a.Status != (int)AchievementStatus.NotFinish && b.Status == (int)AchievementStatus.NotFinish) {
            return 1;
        }
        return a.AchieveId.CompareTo(b.AchieveId); ;
    }

    /// <summary>
    /// Claimable ids come only from the shown list, so a finished but hidden achievement never
    /// counts.
    /// </summary>
    private void UpdateCanActiveAchievements() {
        _canFinishedAchievements.Clear();
        for (int i = 0; i < _curShowAchievementList.Count; i++) {
            AchievementInfo info = _curShowAchievementList[i];
            if (info.Status == (int)AchievementStatus.Finished) {
                _canFinishedAchievements.Add(info.AchieveId);
            }
        }
    }

    /// <summary>
    /// Keeps _achievementList order; sorting happens afterwards in UpdateCurShowList.
    /// </summary>
    void FilterAchievementList() {
        _curShowAchievementList.Clear();
        for (int i = 0; i < _achievementList.Count; i++) {
            AchievementInfo achieveInfo = _achievementList[i];
            if (CanShowAchievement(achieveInfo)) {
                _curShowAchievementList.Add(achieveInfo);
            }
        }
    }

    /// <summary>
    /// Group 0
    /// 未完成， 需前置成就未完成 不展示
    /// 未完成， 需前置成就完成 展示
    /// 完成未领取 展示
    /// 已领取 展示
    /// Group 1
    /// 未完成， 需前置成就未完成 不展示
    /// 未完成， 需前置成就完成 展示
    /// 完成未领取 展示
    /// 已领取 非完成字典中则显示
    /// </summary>
    private bool CanShowAchievement(AchievementInfo info) {
        // Achievements without config are never shown. In the Single group a rewarded entry is
        // always shown; any other entry is shown when its NeedAchievement is rewarded or absent
        // from the dictionary. Other groups apply the same prerequisite rule to unrewarded
        // entries. A rewarded entry there is shown only when nothing needs it (-1) or while its
        // follow-up is present and unrewarded. So in a chain A→B→C with A and B rewarded, B and C
        // show and A is hidden.
        AchievementConfigs achieveCfgs = Singleton<ConfigManager>.Instance.AchievementConfig;
        AchievementConfig cfg = achieveCfgs.GetConfigById(info.AchieveId);
        if (cfg == null) {
            return false;
        }
        AchievementInfo preInfo = null;
        if (cfg.Group == (int)AchievementGroup.Single) {
            if (info.Status == (int)AchievementStatus.Rewarded) {
                return true;
            }
            if (_achievementdDic.TryGetValue(cfg.NeedAchievement, out preInfo)) {
                if (preInfo.Status != (int)AchievementStatus.Rewarded) {
                    return false;
                } else {
                    return true;
                }
            } else {
                return true;
            }
        } else {
            if (info.Status != (int)AchievementStatus.Rewarded) {
                if (_achievementdDic.TryGetValue(cfg.NeedAchievement, out preInfo)) {
                    if (preInfo.Status != (int)AchievementStatus.Rewarded) {
                        return false;
                    } else {
                        return true;
                    }
                } else {
                    return true;
                }
            } else {
                // Reverse config lookup: the id of the achievement that lists this one as its
                // prerequisite, or -1 when none does.
                int needId = achieveCfgs.GetAchcievementIDNeedTheID(info.AchieveId);
                if (needId == -1) {
                    return true;
                }
                if (_achievementdDic.TryGetValue(needId, out preInfo)) {
                    if (preInfo.Status != (int)AchievementStatus.Rewarded) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    // A follow-up that is missing from the player's list hides the rewarded entry.
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Status is checked before visibility, so a Finished achievement whose prerequisite is not yet
    /// rewarded reports NotOpen.
    /// </summary>
    public AchievementRewardCheck CanReward(int id) {
        AchievementInfo info = GetAchievementInfo(id);
        if (info == null) {
            return AchievementRewardCheck.None;
        }
        if (info.Status == (int)AchievementStatus.NotFinish) {
            return AchievementRewardCheck.NotFinish;
        }
        if (info.Status == (int)AchievementStatus.Rewarded) {
            return AchievementRewardCheck.Rewarded;
        }

        return CanShowAchievement(info) ? AchievementRewardCheck.CanReward : AchievementRewardCheck.NotOpen;
    }

    /// <summary>
    /// Returns null for unknown ids, and logs only when Global.DEBUG is set.
    /// </summary>
    public AchievementInfo GetAchievementInfo(int id) {
        AchievementInfo info = null;
        if (_achievementdDic.TryGetValue(id, out info)) {
            return info;
        }
        if (Global.DEBUG) {
            Debug.LogWarning("Failed to find Achievement: " + id);
        }
        return null;
    }

    #endregion
    /// <summary>
    /// These properties expose the live internal lists: callers see later updates, and any change
    /// they make alters this manager's state.
    /// </summary>
    public List<AchievementInfo> AchievementList {
        get {
            return _achievementList;
        }
    }

    public List<AchievementInfo> CurShowAchievementList {
        get {
            return _curShowAchievementList;
        }
    }

    public List<int> CanFinishedAchievements {
        get {
            return _canFinishedAchievements;
        }
    }

    public bool HasCanFinishedAchievement {
        get {
            return _canFinishedAchievements.Count > 0;
        }
    }

    public List<AchievementInfo> NewShowAchievementsList {
        get {
            return _newShowAchievementsList;
        }
    }

}
