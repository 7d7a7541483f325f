/*
 * Holds the exploration panel's client state: available missions, running missions, daily accept
 * and refresh counts, the free-refresh cooldown and MissionSetting config 1. Missions and
 * CurMissions each keep one list instance for the object's life, and their setters copy elements
 * in. UpdateFreeRefreshCD, called from the manager's timer, advances the cooldown and every
 * running mission's countdown. It then reports through OnCanGetRewardEvent whether any running
 * mission has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationMissionPanelData {
    private const int MSSION_SETTING_CONFIG_ID = 1;
    private List<ExplorationMissionData> _missions;
    public List<ExplorationMissionData> Missions {
        get { return _missions; }
        // A null value is ignored; otherwise the contents are copied into the existing list, so
        // references taken from the getter stay valid across replacements.
        set {
            if (value == null) {
                return;
            }
            _missions.Clear();
            for (int i = 0, length = value.Count; i < length; i++) {
                _missions.Add(value[i]);
            }
        }
    }
    private List<ExplorationMissionData> _curMissions;
    public List<ExplorationMissionData> CurMissions {
        get { return _curMissions; }
        // Same copy-in rule as Missions.
        set {
            if (value == null) {
                return;
            }
            _curMissions.Clear();
            for (int i = 0, length = value.Count; i < length; i++) {
                _curMissions.Add(value[i]);
            }
        }
    }
    /// <summary>
    /// 是否被派遣的武侠
    /// 注：屏蔽角色展示
    /// </summary>
    public bool IsExplorationCharId(int charId) {
        // A character counts as dispatched if it appears in any running mission's team.
        for (int i = 0; i < _curMissions.Count; i++) {
            ExplorationMissionData data = _curMissions[i];
            List<int> list = data.Data.GetTeamIds();
            for (int j = 0, length = list.Count; j < length; j++) {
                if (list[j] == charId) {
                    return true;
                }
            }
        }
        return false;
    }

    private int _dailyAcceptCount;
    public int DailyAcceptCount {
        get { return _dailyAcceptCount; }
        set {
            // Negative values are stored as 0, so DailyAcceptCountLessOne at 0 leaves 0.
            if (value < 0) {
                value = 0;
            }
            _dailyAcceptCount = value;
        }
    }
    private int _dailyRefreshCount;
    public int DailyRefreshCount {
        get { return _dailyRefreshCount; }
        set {
            if (value < 0) {
                value = 0;
            }
            _dailyRefreshCount = value;
        }
    }
    private float _freeFreshCD;
    public float FreeFreshTime {
        get { return _freeFreshCD; }
    }
    private float _refreshTime;
    /// <summary>
    /// 初始化免费刷新时间
    /// </summary>
    public void InitFreeFreshCd(int refreshCD) {
        // A negative cooldown is logged in debug builds and treated as 0.
        if (refreshCD < 0) {
            if (Global.DEBUG) {
                Debug.LogError(string.Format("ExplorationMissionData::InitFreeFreshCd Refresh CD error: {0}", refreshCD));
            }
            refreshCD = 0;
        }
        _freeFreshCD = refreshCD;
        // The deadline is absolute, so later updates recompute the remainder from the clock.
        _refreshTime = _freeFreshCD + Singleton<TimeManager>.Instance.SystemTime;
    }
    /// <summary>
    /// 刷新免费刷新时间
    /// </summary>
    public void UpdateFreeRefreshCD() {
        if (_freeFreshCD > 0) {
            // Only a running cooldown is recomputed; once at 0 it stays there until
            // InitFreeFreshCd.
            _freeFreshCD = Mathf.Max(0, _refreshTime - Singleton<TimeManager>.Instance.SystemTime);
        }
        // The flag is rebuilt on each call: true if any running mission's countdown is at or below
        // 0 after its update, false with no running missions.
        _isCanGetReward = false;
        for (int i = 0, length = CurMissions.Count; i < length; i++) {
            CurMissions[i].UpdateCountDown();
            if (CurMissions[i].Data.countDown <= 0) {
                _isCanGetReward = true;
            }
        }
        // Reported on every call, changed or not.
        if (OnCanGetRewardEvent != null) {
            OnCanGetRewardEvent(_isCanGetReward);
        }
    }

    private MissionSetting _missionSetting;
    public MissionSetting MissionSetting {
        get { return _missionSetting; }
    }

    public ExplorationMissionPanelData() {
        _missions = new List<ExplorationMissionData>();
        _curMissions = new List<ExplorationMissionData>();
        _dailyAcceptCount = 0;
        _dailyRefreshCount = 0;
        _freeFreshCD = 0;
        _missionSetting = Singleton<ConfigManager>.Instance.MissionSetting.GetConfigById(MSSION_SETTING_CONFIG_ID);
    }

    public void DailyAcceptCountLessOne() {
        DailyAcceptCount--;
    }

    public void DailyRefreshCountLessOne() {
        DailyRefreshCount--;
    }

    public Callback<bool> OnCanGetRewardEvent;
    private bool _isCanGetReward;
}
