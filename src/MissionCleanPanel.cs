/*
 * Shows the results of a sweep one reward entry at a time. The open parameter is a SystemType that
 * decides the title, the source reward list and the caption of each entry. When opening finishes,
 * the first entry is shown, then a timer given showRewardDealy and the reward count keeps calling
 * UpdateRewardsInfo. Each call fills the next SingleCleanReward, cloned from a template when the
 * pool runs out, stacks the shown entries and centres the scroll view on the newest one. Once the
 * list is exhausted, the clean-over root appears and the mask button is enabled.
 */
#region
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// 关卡扫荡面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class MissionCleanPanel : MonoBehaviour
{
    #region variable

    public UIScrollView scrollView;

    public UITable rewardTable;

    public UICenterOnChild centerOnChild;

    public Transform cleanOverRoot;

    public UIButton mask;

    public UILabel labelTitle;

    /// <summary>
    /// Delay handed to the reveal timer, measured in unscaled time.
    /// </summary>
    public float showRewardDealy = 1f;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// First entry found in Init; it is cloned whenever more entries are needed than exist.
    /// </summary>
    private SingleCleanReward _templateSingleReward;

    /// <summary>
    /// 奖励列表
    /// </summary>
    private List<SingleCleanReward> _rewardList;

    /// <summary>
    /// Number of entries already shown, which is also the position of the next reward to read.
    /// </summary>
    private int _index = 0;
    
    //清扫是否完成
    private bool _isCleanOver = false;
    private SingleCleanReward _reward = null;

    /// <summary>
    /// Running reveal timer; it is cancelled when the panel starts closing and when the timer
    /// completes.
    /// </summary>
    private TimerEvent _showRewardDelayTimer = null;
    private SystemType _systemType;
    #endregion variable

    #region private method
    private void Awake()
    {
        if (scrollView == null ||
            rewardTable == null ||
            centerOnChild == null ||
            cleanOverRoot == null ||
            mask == null ||
            labelTitle == null)
        {
            Debug.LogError("(MisssionCleanPanel)Bind Error: bind objects can not be null.");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnOpenFinishedEvent += OnPanelOpenFinish;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        Init();
    }

    private void Init()
    {
        _rewardList = new List<SingleCleanReward>();

        // Needs at least one SingleCleanReward under rewardTable, because element 0 becomes the
        // template.
        rewardTable.GetComponentsInChildren(_rewardList);


        _templateSingleReward = _rewardList[0];

        // With vertical sorting, the table orders children by local y, which the stacking loops
        // below set.
        rewardTable.sorting = UITable.Sorting.Vertical;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinish;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }
    }
    private void OnPanelCloseStart()
    {
        if (_showRewardDelayTimer != null)
        {
            _showRewardDelayTimer.Cancel();
            _showRewardDelayTimer = null;
        }
    }
    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a boxed SystemType.
        _systemType = (SystemType) param;
        // Resetting the cursor and hiding every pooled entry lets a reopened panel reuse the
        // instances from the previous sweep.
        _index = 0;
        SetCleanOverState(false);
        int total = _rewardList.Count;
        for (int i = 0; i < total; i++)
        {
            var reward = _rewardList[i];
            reward.gameObject.SetActive(false);
        }
        if (_systemType == SystemType.HotSpring)
        {
            labelTitle.text = string.Format(LanUtil.GetLanStr(4021), HotSpringMgr.GetSpringSetting().VipTime);
        }

        else if (_systemType == SystemType.Girls)
        {
            labelTitle.text = LanUtil.GetLanStr(129374);
        }

        else
        {
            labelTitle.text = LanUtil.GetLanStr(4022);
            
        }
    }

    private void OnPanelOpenFinish()
    {
        // Shows the first entry immediately, so the timer only adds the remaining ones.
        UpdateRewardsInfo();
        //延迟显示每个reward item
        scrollView.ResetPosition();
        // Drops any earlier timer so that two never run at once.
        ClearTimer();
        int rewardCount = GetRewardCount();
        _showRewardDelayTimer = Singleton<TimerEventMgr>.Instance.Add(showRewardDealy,
                                                                OnUpdateReward,
                                                                OnUpdateRewardComplete,
                                                                rewardCount,
                                                                -1f,
                                                                TimeType.Unscaled);
    }

    private int GetRewardCount()
    {
        int count = 0 ;
        var gameMgr = Singleton<GameManager>.Instance;
        // Types without a case give a count of 0.
        switch(_systemType)
        {
            case SystemType.Levels :
                count = gameMgr.Mission.LevelCleanedReward.Count ;
            break;
            case SystemType.Soultrial :
                count = gameMgr.SoulTrialMgr.MopRewardList.Count ;
                break;
            case SystemType.LimitArena :
                count = gameMgr.LimitArenaMgr.MopRewardList.Count ;
                break;
            case SystemType.HotSpring :
                 count = gameMgr.HotSpringMgr.RewardInfos.Count ;
                break;
            case SystemType.Girls:
                count = gameMgr.GirlMgr.FastDatingRewardList.Count;
                break;
            default:
                count = 0 ;
                break ;
        }
        return count ;
    }
    private void OnUpdateReward()
    {
        UpdateRewardsInfo();
        
    }

    private void OnUpdateRewardComplete()
    {
        ClearTimer();
    }

    private void ClearTimer()
    {
        if (_showRewardDelayTimer != null)
        {
            _showRewardDelayTimer.Cancel();
            _showRewardDelayTimer = null;
        }
    }

    private void UpdateRewardsInfo()
    {
        if (_systemType == SystemType.Levels)
        {
            UpdateMissionReward();
        }
        else if (_systemType == SystemType.Soultrial)
        {
            UpdateSoulTrialReward();
        }
        else if (_systemType == SystemType.LimitArena)
        {
            UpdateLimitArenaReward();
        }
        else if (_systemType == SystemType.HotSpring)
        {
            UpdateSpringReward();
        }
        else if (_systemType == SystemType.Girls)
        {
            UpdateGirlDatingReward();
        }

        rewardTable.Reposition();
        // Focuses on the entry filled last, at _index-1, or on cleanOverRoot once the list is
        // exhausted.
        Transform center = (_isCleanOver)
            ? cleanOverRoot
            : _rewardList[_index-1].transform;
        centerOnChild.FocusOn(center, Vector3.zero, true, true);
    }

    private void UpdateMissionReward()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        List<LevelRewardInfo> rewardList = gameMgr.Mission.LevelCleanedReward;
        int total = rewardList.Count;
        // Each call either shows the next reward or, once all are shown, switches to the
        // clean-over state.
        if (_index < total)
        {
            _reward = GetRewardItem(_index);
            // Caption is string 39 formatted with the 1-based sweep number.
            string des = String.Format(LanUtil.GetLanStr(39), _index + 1);
            _reward.SetRewardInfo(rewardList[_index], des);
            _index++;
        }
        else
        {
            SetCleanOverState(true);
        }

        Vector3 pos = Vector3.zero;
        // Gives shown entries descending y so that earlier rewards sort first. For example, with
        // total 3 the entries get y 3, 2 and 1.
        for (int i = 0; i < _index; i++)
        {
            pos.y = total - i;
            _rewardList[i].transform.localPosition = pos;
        }
    }

    private void UpdateSoulTrialReward()
    {
        var mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        List<MopReward> rewardList = mgr.MopRewardList;
        // Numbers the entries as the last levels ending at MaxMopLevel. For example, MaxMopLevel
        // 10 with 3 rewards gives 8, 9 and 10 as _index goes from 0 to 2. The value is computed
        // before SetMopRewardInfo advances _index.
        int level = mgr.MaxMopLevel - rewardList.Count + _index + 1;
        string des = String.Format(LanUtil.GetLanStr(39), level);
        SetMopRewardInfo(rewardList, des);
    }

    private void UpdateLimitArenaReward()
    {
        var mgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        List<MopReward> rewardList = mgr.MopRewardList;
        // Same numbering as the soul trial case, counted back from CurMaxWinTimes.
        int level = mgr.CurMaxWinTimes - rewardList.Count + _index + 1;
        string des = String.Format(LanUtil.GetLanStr(39), level);
        SetMopRewardInfo(rewardList, des);
    }

    private void UpdateSpringReward()
    {
        var mgr = Singleton<GameManager>.Instance.HotSpringMgr;
        List<MopReward> rewardList = mgr.RewardInfos;
        string des = string.Format(LanUtil.GetLanStr(2703), _index + 1);
        SetMopRewardInfo(rewardList, des);
    }
    private void UpdateGirlDatingReward()
    {
        var gm = Singleton<GameManager>.Instance;
        var mgr = gm.GirlMgr;
        List<MopReward> rewardList = mgr.FastDatingRewardList;
        //添加名字描述
        List<int> datingIdList = mgr.FastHasDatingRewardGirlIdList;
        string des = string.Empty;
        // The caption stays empty for entries past the end of the girl id list.
        if(_index < datingIdList.Count)
        {
            int girlId = mgr.FastHasDatingRewardGirlIdList[_index];
            var girlCfg = Singleton<ConfigManager>.Instance.GirlConfig.GetConfigById( girlId);
            int strId= girlCfg.Name ;
            des = LanUtil.GetLanStr(strId);
        }
        SetMopRewardInfo(rewardList, des);
    }
    private void SetMopRewardInfo(List<MopReward> mopRewardList, string description)
    {
        // Shared step for every MopReward-based type; it works the same way as
        // UpdateMissionReward.
        int total = mopRewardList.Count;
        if (_index < total)
        {
            _reward = GetRewardItem(_index);
            _reward.SetRewardInfo(mopRewardList[_index].GetRewardInfo(), description);
            _index++;
        }
        else
        {
            SetCleanOverState(true);
        }

        Vector3 pos = Vector3.zero;
        for (int i = 0; i < _index; i++)
        {
            pos.y = total - i;
            _rewardList[i].transform.localPosition = pos;
        }
    }

    

    private SingleCleanReward GetRewardItem(int index)
    {
        SingleCleanReward reward = null;
        if (index < _rewardList.Count)
        {
            reward = _rewardList[index];
        }
        else
        {
            Transform tsm = _templateSingleReward.transform;
            // The clone takes the template's world position and rotation, is reparented under the
            // table, and then has the template's local scale applied.
            reward = Instantiate(_templateSingleReward,
                                        tsm.position,
                                        tsm.rotation) as SingleCleanReward;
            reward.transform.parent = rewardTable.transform;
            reward.transform.localScale = tsm.localScale;

            _rewardList.Add(reward);
        }

        // Activated here because opening hid every entry.
        reward.gameObject.SetActive(true);
        return reward;
    }

    private void SetCleanOverState(bool isOver)
    {
        _isCleanOver = isOver;
        cleanOverRoot.gameObject.SetActive(_isCleanOver);
        // The mask button is enabled only in the clean-over state.
        mask.isEnabled = _isCleanOver;
    }

    #endregion private method
}
