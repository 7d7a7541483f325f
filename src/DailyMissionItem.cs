/*
 * Fills one daily mission row from its config and the player's progress. It shows a go button,
 * claim button or claimed marker by status, and lists the reward icons. UpdateDailyMission is the
 * entry point: it builds the icon pool from the grid's children on first use, sets labels, slider
 * and buttons, then calls UpdateReward. OnGetReward and OnQuickComplete act on the mission id
 * stored by the last UpdateDailyMission. After enabling, the grid and scroll bar are reset
 * immediately and again over the following frames.
 */
using UnityEngine;
using System.Collections;

public class DailyMissionItem : MonoBehaviour {
    //任务名字
    public UILabel dailyMissionName;
    //任务描述
    public UILabel dailyMissionDesc;
    //任务进度
    public UILabel progresssLabel;
    public UISlider slider;
    //前去按钮
    public UIButton goBtn;
    //领奖按钮
    public UIButton receiveBtn;
    //已经领取
    public GameObject receivedGo;
    //活跃值
    public UILabel activeValueLbl;
    //奖励显示
    public UIGrid gridReward;
    public UIScrollBar scrollBar;
    ItemIconInfo _rewardIcon;
    System.Collections.Generic.List<ItemIconInfo> _rewardList;
    int _dailyMissionId;
    void Awake()
    {
        if (dailyMissionName == null || 
            dailyMissionDesc == null ||
            progresssLabel == null ||
            slider == null ||
            goBtn == null ||
            receiveBtn == null ||
            receivedGo == null ||
            activeValueLbl == null ||
            gridReward == null ||
            scrollBar == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyMissionItem bind error");
            }
            return;
        }
        
        
    }

    /// <summary>
    /// Returns before storing the id when no config exists, so the row keeps its earlier mission.
    /// </summary>
    public void UpdateDailyMission(int id)
    {
        DailyConfig config = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(id);
        if (config == null)
        {
            return;
        }
        InitRewardList();
        DailyMissionInfo info = Singleton<GameManager>.Instance.DailyMgr.GetDailyMissionInfo(id);
        _dailyMissionId = id;
        activeValueLbl.text = string.Format(LanUtil.GetLanStr(5910), config.ActiveQuantity);
        dailyMissionName.text = LanUtil.GetLanStr(config.Name);
        dailyMissionDesc.text = LanUtil.GetLanStr(config.Desc);
        progresssLabel.text = string.Format(LanUtil.GetLanStr(5201), info.Value, config.Count);
        // Float division, so progress 3 of 5 gives a slider value of 0.6.
        slider.value = (float)info.Value / (float)config.Count;

        CondtionRewardMissionStatus status = (CondtionRewardMissionStatus)info.Status;
        // The go button appears only for unfinished missions whose config names a target system.
        goBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.NOTFINISH && (SystemType)config.TargetSystem.systemType != SystemType.NULLTYPE);
        receiveBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
        receivedGo.SetActive(status == CondtionRewardMissionStatus.Rewarded);
        UpdateReward(config.RewardItem);

    }

    /// <summary>
    /// Reuses pooled icons, clones _rewardIcon under the same parent and scale for any extra, and
    /// hides leftovers. With a pool of 2 and 4 rewards, two clones are made; a later call with 1
    /// reward hides three.
    /// </summary>
    void UpdateReward(RewardItem[] rewards)
    {
        
        int i = 0;
        ItemIconInfo iconPanel = null;

        for(; i< rewards.Length; i++)    
        {
            
            if (i < _rewardList.Count )
            {
                iconPanel =_rewardList[i];
            }
            else
            {
                Transform tf = _rewardIcon.transform;
                iconPanel = Instantiate(_rewardIcon, tf.position, tf.rotation) as ItemIconInfo;
                iconPanel.transform.parent = tf.parent;
                iconPanel.transform.localScale = tf.localScale;
                _rewardList.Add(iconPanel);
            }
            iconPanel.gameObject.SetActive(true);
            iconPanel.SetItem(rewards[i].itemId, rewards[i].itemCount);
        }

        for (; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        gridReward.repositionNow = true;
        gridReward.Reposition();

        // Assigning 1 before 0 makes the final assignment a real change even when the bar already
        // sat at 0.
        scrollBar.value = 1.0f;
        scrollBar.value = 0;

    }

    /// <summary>
    /// Layout runs once now and again over the next frames, ending with the scroll bar at 0.
    /// </summary>
    void OnEnable()
    {
        gridReward.repositionNow = true;
        gridReward.Reposition();
        scrollBar.value = 1;
        StartCoroutine(YildSetScrollBar());
    }

    /// <summary>
    /// Each yield null waits one frame, so the reposition, the flag and the two scroll values land
    /// on four successive frames.
    /// </summary>
    IEnumerator YildSetScrollBar()
    {
        yield return null;
        gridReward.Reposition();

        yield return null;
        gridReward.repositionNow = true;


        yield return null;
        scrollBar.value = 1;

        yield return null;
        scrollBar.value = 0;

    }

    /// <summary>
    /// An unfinished mission jumps to its target system when the config names one, and otherwise
    /// shows a tip. A finished one requests the reward, and a rewarded one shows an already-claimed
    /// tip.
    /// </summary>
    public void OnGetReward()
    {        
        DailyMgr dailyMgr = Singleton<GameManager>.Instance.DailyMgr;
        DailyMissionInfo info = dailyMgr.GetDailyMissionInfo(_dailyMissionId);
        //未完成跳转
        if (info.Status == (int)CondtionRewardMissionStatus.NOTFINISH)
        {
            DailyConfig config = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(_dailyMissionId);
            SystemType type = config != null ? (SystemType)config.TargetSystem.systemType : SystemType.NULLTYPE;
            if (config != null && type != SystemType.NULLTYPE)
            {
                MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
                if (manager != null)
                {
                    manager.OpenTargetSystemEx(config.TargetSystem);
                }
            }
            else
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5202));
            }

        }
        //完成领取
        else if(info.Status == (int)CondtionRewardMissionStatus.Finished)
        {
            dailyMgr.ReqDailyMissionReward(_dailyMissionId);
           
        }
        else if (info.Status == (int)CondtionRewardMissionStatus.Rewarded)
        {
            //已经领取
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5203));
        }
    }

    /// <summary>
    /// Does nothing unless the daily manager's quick-complete status is on. With enough Soul the
    /// player confirms the cost first; otherwise a recharge notice is shown.
    /// </summary>
    public void OnQuickComplete()
    {

        DailyMgr dailyMgr = Singleton<GameManager>.Instance.DailyMgr;
        if (!dailyMgr.QuickCompleteStatus)
        {
            return;
        }
        DailyConfig config = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(_dailyMissionId);
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul >= config.QuickCompleteCost)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5205), config.QuickCompleteCost), QuickComplete);
        }
        else
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    /// <summary>
    /// On confirmation, sends the same reward request used for claiming finished missions.
    /// </summary>
    void QuickComplete(bool yesOrNo)
    {
        if (yesOrNo == true)
        {
            Singleton<GameManager>.Instance.DailyMgr.ReqDailyMissionReward(_dailyMissionId);          
        }
    }

    public int DailyMissionId
    {
        get
        {
            return _dailyMissionId;
        }
    }

    /// <summary>
    /// Runs once per row. It collects the ItemIconInfo components under the grid, which excludes
    /// inactive ones by default, hides them and keeps the first as the clone template. At least one
    /// icon must exist there, or indexing slot zero throws.
    /// </summary>
    void InitRewardList()
    {
        if (_rewardList != null)
        {
            return;
        }
        _rewardList = new System.Collections.Generic.List<ItemIconInfo>();
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);

        for(int i = 0; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        _rewardIcon = _rewardList[0];
    }
}
