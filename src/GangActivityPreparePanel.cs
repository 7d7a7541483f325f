/*
 * Drives the gang activity preparation panel. It shows boss damage progress, rewards, remaining
 * challenges, close and cooldown timers, and the start result tips. Awake subscribes to the
 * GangActivityMgr events, and OnDestroy removes the same handlers. Each handler exits while the
 * panel is not open and ignores ids other than the current activity. Opening the panel pulls the
 * current state directly.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangActivityPreparePanel : MonoBehaviour
{
    public UISprite progressBarSprite;
    public UILabel progressLabel;
    public UILabel progressPercentLabel;
    public UILabel instanceNameLabel;
    public UILabel enterActivityLabel;
    public UILabel activityCDLabel;

    public UIGrid grid;
    public ItemIconInfo templateItemInfo;

    public UILabel extraKillBossRewardLabel;

    public UILabel remainChallengeTimesLabel;
    public UILabel closeCDLabel;

    /// <summary>
    /// Pool of reward icons; the template is its first entry, and pooled icons are reused across
    /// refreshes and never destroyed here.
    /// </summary>
    private List<ItemIconInfo> itemIconList = new List<ItemIconInfo>();

    public UIButton damageRankingBtn;

    public OpenClosePanel damageRangkingPanel;



    public UIButton enterActivityBtn;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        if (null == progressBarSprite ||
            null == progressLabel || 
            null == grid ||
            null == templateItemInfo ||
            null == extraKillBossRewardLabel ||
            null == remainChallengeTimesLabel ||
            null == closeCDLabel ||
            null == damageRankingBtn ||
            null == damageRangkingPanel ||
            null == instanceNameLabel ||
            null == enterActivityLabel||
            null == activityCDLabel ||
            null == enterActivityBtn)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("GangInsBattle bind error！");
            }
            // Returning here leaves _selfOpenClosePanel null and no events hooked, which is why
            // OnDestroy checks it before unhooking.
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;

        // The template joins the pool hidden, so UpdateReward can reuse it as slot 0 and clone it
        // for more slots.
        itemIconList.Add(templateItemInfo);
        templateItemInfo.gameObject.SetActive(false);

        GameManager game = Singleton<GameManager>.Instance;
        GangActivityMgr actMgr = game.GangActivityMgr;

        actMgr.OnSingleGangActivityUpdateEvent += OnSingleActivityUpdate;
        actMgr.OnAllGangActivitiesUpdateEvent += UpdateGangActivityBaseInfo;
        actMgr.OnGangActivityCloseTimeTickEvent += OnGangActivityCloseTimeTick;
        actMgr.OnGangActivitySelfInfoChangeEvent += OnGangActivitySelfInfoChanged;
        actMgr.OnGangActivityFinishedEvent += OnGangActivityFinished;
        actMgr.OnGangActivityCDTickEvent += OnGangActivityCDTick;
        actMgr.OnStartActivityResultEvent += OnStartActivityResult;

        EventDelegate.Add(damageRankingBtn.onClick, OnDamageRankingClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
        GameManager game = Singleton<GameManager>.Instance;
        // The GameManager may already be destroyed at teardown, so manager events are only
        // unhooked when it exists.
        if (game != null)
        {
            GangActivityMgr actMgr = game.GangActivityMgr;
            actMgr.OnSingleGangActivityUpdateEvent -= OnSingleActivityUpdate;
            actMgr.OnAllGangActivitiesUpdateEvent -= UpdateGangActivityBaseInfo;
            actMgr.OnGangActivityCloseTimeTickEvent -= OnGangActivityCloseTimeTick;
            actMgr.OnGangActivitySelfInfoChangeEvent -= OnGangActivitySelfInfoChanged;
            actMgr.OnGangActivityFinishedEvent -= OnGangActivityFinished;
            actMgr.OnGangActivityCDTickEvent -= OnGangActivityCDTick;
            actMgr.OnStartActivityResultEvent -= OnStartActivityResult;
        }
    }

    /// <summary>
    /// Pulls base info, the close countdown and the CD state for the current activity when the
    /// panel starts opening, instead of waiting for the next event.
    /// </summary>
    void OnOpenPanelStart(object param)
    {
        UpdateGangActivityBaseInfo();
		int curActivityId = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityId;
		OnGangActivityCloseTimeTick(curActivityId);
		OnGangActivityCDTick (curActivityId);
    }

    void OnDamageRankingClick()
    {
        damageRangkingPanel.OpenPanel();
    }

    void OnStartActivityResult(StartGangActivityResult result)
    {
        switch (result)
        {
            case StartGangActivityResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602), null);  //开始战斗
                break;
            case StartGangActivityResult.ActivityAlreadyFinished:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4619), null); //活动已经结束
                break;
            case StartGangActivityResult.OtherInBattle:
                string playerName = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityPlayerName;
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4620), playerName), null); //其他玩家在战斗中
                break;
            case StartGangActivityResult.NotEnoughChanllengeChance:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4621), null); //挑战次数不足
                break;
            case StartGangActivityResult.ActivityInCD:
                GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
                // The configured cooldown is divided by 60 for the message, for example 1800
                // becomes 30.
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4810), setting.ActivityCd/60), null);
                break;
            case StartGangActivityResult.InJoinGangProtectionTime:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4654), null); //入帮24小时不可挑战
                break;
            // Any other result shows no tip.
            default:
                break;
        }
    }

    void UpdateGangActivityBaseInfo()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        ActivityInfo activityInfo = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityInfo;
        if (activityInfo == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("CurActivityInfo is null!");
            }
            return;
        }
		GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityInfo.Id);

        instanceNameLabel.text = LanUtil.GetLanStr(config.Name);
        int selfUsedTimes = activityInfo.SelfInfo.Times;
        SetRemainChallengeTimesLabel(selfUsedTimes);

        GangInstanceInfo info = activityInfo.Info;
        int bossId = GangActivityMgr.GetActivityBoss(info.InstanceId);
        MonsterConfig monsterConfig = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(bossId);
        // Progress is remaining boss hp over the boss's max hp, and the bar shows the damaged
        // share. For example, 3000 of 10000 gives progress 0.3 and fill 0.7.
        float progress = (float)info.Hp / (float)monsterConfig.Hp;

        float fillAmout =1-progress;

        progressBarSprite.fillAmount = fillAmout;
       
        //根据精度显示血量
        progressPercentLabel.text = fillAmout > 0 ? string.Format(LanUtil.GetLanStr(4717), fillAmout) : string.Format(LanUtil.GetLanStr(4004), 0);

        // Progress text is always formatted with the fixed values 1 and 1.
        progressLabel.text = string.Format(LanUtil.GetLanStr(4686), 1, 1);
        UpdateReward(config);      
    }

    void OnSingleActivityUpdate(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        if (activityId == Singleton<GameManager>.Instance.GangActivityMgr.CurActivityId)
        {
            UpdateGangActivityBaseInfo();
        }
    }

    /// <summary>
    /// Reuses pooled icons for each reward item and clones the template for any extra ones. Clones
    /// are parented under the grid with the template's scale, and leftover icons are hidden. For
    /// example, 3 rewards with 5 pooled icons shows icons 0 to 2 and hides 3 and 4.
    /// </summary>
    void UpdateReward(GangInstanceConfig config)
    {
        extraKillBossRewardLabel.text = string.Format(LanUtil.GetLanStr(4853), config.KillReward);
        int rewardItemCount = config.RewardItem.Length;
        int iconListCount = itemIconList.Count;
        ItemIconInfo itemInfo = null;
        int i = 0;

        for (; i < rewardItemCount; i++)
        {
            RewardItem rewardItem = config.RewardItem[i];
            if (i < iconListCount)
            {
                itemInfo = itemIconList[i];   
            }
            else
            {
                itemInfo = ItemIconInfo.Instantiate(templateItemInfo) as ItemIconInfo;
                Transform itemTrans = itemInfo.transform;
                itemTrans.parent = grid.transform;
                itemTrans.localScale = templateItemInfo.transform.localScale;      
                itemIconList.Add(itemInfo);
            }
            itemInfo.gameObject.SetActive(true);
            itemInfo.SetItem(rewardItem.itemId,null,0);
        }

        // Continues from the reward count, so only icons that already existed before this call are
        // hidden; newly cloned ones are all in use.
        for (; i < iconListCount; i++)
        {
            itemIconList[i].gameObject.SetActive(false);
        }

        // Repositioning after visibility changes closes the gaps left by hidden icons.
        grid.Reposition();
    }

    void OnGangActivityCloseTimeTick(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        GangActivityMgr actMgr = Singleton<GameManager>.Instance.GangActivityMgr;
        int curActivityId = actMgr.CurActivityId;
        if (activityId != curActivityId)
        {
            return;
        }

        // The remaining close time is rounded to a whole number before formatting with minute
        // precision.
        int closeTime = Mathf.RoundToInt(actMgr.GetActivityInfoById(curActivityId).ActivityCloseLeftTime);
        closeCDLabel.text = string.Format(LanUtil.GetLanStr(4685), StringBuilderExtension.TimeToString7(closeTime, TimePrecision.Minute)); //活动结束
    }

    void OnGangActivityCDTick(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        GangActivityMgr manager = Singleton<GameManager>.Instance.GangActivityMgr;
        if (activityId != manager.CurActivityId)
        {
            return;
        }
        ActivityInfo activityInfo = manager.CurActivityInfo;
        // A CD with challenges left shows the CD label and hides the enter label, and the button
        // is disabled. No CD with challenges left enables the button and shows the enter label. No
        // challenges left disables the button, hides the CD label and shows the enter label.
        bool hasCd = activityInfo.ActivityCD > 0;
        bool hasChallegeTimes = manager.HasChanllengeTimes(activityInfo.Id);
        bool showCd = hasCd && hasChallegeTimes;
        if (showCd)
        {
            activityCDLabel.text = StringBuilderExtension.TimeToString2(Mathf.RoundToInt(activityInfo.ActivityCD));
        }
        activityCDLabel.gameObject.SetActive(showCd);
        bool btnEnableState = !hasCd && hasChallegeTimes;
        enterActivityBtn.isEnabled = btnEnableState;
        enterActivityLabel.gameObject.SetActive(!showCd);
    }

    void OnGangActivityFinished(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        int curActivityId = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityId;
        if (activityId != curActivityId)
        {
            return;
        }

        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(curActivityId);
        // Confirming the finished-activity dialog closes the battle panel through ClosePanel.
        Singleton<AlertMgr>.Instance.OpenYesPanel(string.Format(LanUtil.GetLanStr(4714), LanUtil.GetLanStr(config.Name)), ClosePanel);
    }

    void OnGangActivitySelfInfoChanged(GangInstanceSelfInfo info)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        if (info.InstanceId == Singleton<GameManager>.Instance.GangActivityMgr.CurActivityId)
        {
            SetRemainChallengeTimesLabel(info.Times);
        }
    }

    /// <summary>
    /// Shows the remaining count out of the daily limit; for example, DayTimes 5 with 2 used shows
    /// 3 and 5.
    /// </summary>
    void SetRemainChallengeTimesLabel(int usedTimes)
    {
        int activityId = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityId;
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);

        remainChallengeTimesLabel.text = string.Format(LanUtil.GetLanStr(4684), config.DayTimes - usedTimes, config.DayTimes);
    }

    /// <summary>
    /// The dialog's bool is ignored; confirming always closes the single battle panel.
    /// </summary>
    void ClosePanel(bool isTrue)
    {
        UIManager ui = Singleton<UIManager>.Instance;
        ui.ClosePanel(PanelType.SingleBattlePanel, false);   
    }
}
