/*
 * Drives one entry in the gang activity list. InitActivity fills the portrait, name and condition
 * labels from a GangInstanceConfig and puts the entry in its locked, greyed-out look.
 * UpdateActivity later redraws it from GangActivityMgr state in one of three ways: locked, opened
 * (boss progress and challenge count shown, portrait in colour), or unlocked but not yet opened.
 * Clicking the entry's background, or being the first entry at init, stores its id as the
 * manager's CurActivityId. The click also switches this entry's open, enter and not-open buttons
 * and the damage widgets to match that state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GangActivityInstance : MonoBehaviour
{
    public UISprite headSp;
    public UILabel levelName;
    public UIButton rewardBox;
    public UISlider progressBar;
    public UILabel unlockCondition;
    public UILabel openCondition;
    public UILabel remainChallengeTimesLabel;
    public UILabel progressPercentLabel;

    public UIButton openBtn;
    public UIButton enterBtn;
    public GameObject unOpenBtn;

    public UILabel damageLab;
    public GameObject damageLalParentGo;
    public GameObject DamageRankButtonGo;

    public GameObject backGo;
    public GangActivityPanel gangActivityPanel;

    /// <summary>
    /// Set only by InitActivity and 0 before it. Every manager and config lookup in this class uses
    /// this id.
    /// </summary>
    private int _activityID;
    /// <summary>
    /// True only for the first entry the panel initialises. That entry hides its unlock text in the
    /// reset look and previews itself at init.
    /// </summary>
    private bool _isFirstInstance;

    public int ActivityId
    {
        get
        {
            return _activityID;
        }
    }

    void Awake()
    {
        // If any of these references is missing, Awake returns before BindEvent, so the reward box
        // and background never react to clicks.
        if (headSp == null ||
            levelName == null ||
            rewardBox == null ||
            progressBar == null ||
            unlockCondition == null ||
            openCondition == null ||
            remainChallengeTimesLabel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("Bind Error: bind objects can not be null.");
            return;
        }

        BindEvent();
    }

    public void InitActivity(GangInstanceConfig config, bool isFirstInstace)
    {
        _activityID = config.Id;
        _isFirstInstance = isFirstInstace;

        int bossMonsterId = GangActivityMgr.GetActivityBoss(config.Id);

        // 初始化UI内容
        ResourceConfig resourceConfig = null;
        // The portrait is found by the opponent's id. When no resource comes back, the sprite
        // keeps its previous atlas and sprite name.
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitHalf, config.Opponent.id, out resourceConfig);
        if (resource != null)
        {
            headSp.atlas = resourceConfig.IconAtlas;
            headSp.spriteName = resource.iconSprite;
        }               

        levelName.text = LanUtil.GetLanStr(config.Name);
        unlockCondition.text = LanUtil.GetLanStr(config.InactiveDesc);
        // The open requirement config.Open is inserted into language string 4649.
        openCondition.text = string.Format(LanUtil.GetLanStr(4649), config.Open);

        ResetActivity();

        // 第一个开的时候，预览
        if (_isFirstInstance)
        {
            // The click handler ignores its GameObject argument, so null is enough to trigger the
            // preview.
            OnInstaceClick(null);
        }
    }

    /// <summary>
    /// Default look: challenge count and progress bar hidden, portrait drawn with the desaturate
    /// material, open condition shown, and unlock condition shown for every entry except the first.
    /// UpdateProgress(0, 0) zeroes the bar without reading any monster config.
    /// </summary>
    private void ResetActivity()
    {
        remainChallengeTimesLabel.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);
        headSp.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        openCondition.gameObject.SetActive(true);
        unlockCondition.gameObject.SetActive(!_isFirstInstance);
        UpdateProgress(0, 0);
    }

    /// <summary>
    /// The checks run in order: locked beats everything, then opened versus not opened. When
    /// isSingle is true, the click handler runs again afterwards so the buttons and damage display
    /// follow the new state.
    /// </summary>
    public void UpdateActivity(bool isSingle = false)
    {
        GangActivityMgr mgr = Singleton<GameManager>.Instance.GangActivityMgr;

        if (!mgr.IsActivityUnlocked(_activityID))
        {
            ResetActivity();
            return;
        }

        if (mgr.IsActivityOpened(_activityID))
        {
            // Refreshes the challenge count label from the close time before the boss HP progress
            // below is drawn.
            UpdateActivityCloseTime();

            // 更新BOSS血量
            int bossMonsterId = GangActivityMgr.GetActivityBoss(_activityID);
            ActivityInfo info = mgr.GetActivityInfoById(_activityID);
            UpdateProgress(bossMonsterId, info.Info.Hp);
            remainChallengeTimesLabel.gameObject.SetActive(true);
            progressBar.gameObject.SetActive(true);
            headSp.CustomMaterial = null;
            openCondition.gameObject.SetActive(false);
            unlockCondition.gameObject.SetActive(false);
        }
        else
        {
            UpdateOpenActivityState();
            UpdateProgress(0, 0);
        }

        if (isSingle)
        {
            OnInstaceClick(null);
        }
    }

    /// <summary>
    /// Only members whose job may open activities get a coloured hint: colour 13 when the gang has
    /// enough active points for this activity, 14 when it does not. Everyone else keeps the label's
    /// existing colour.
    /// </summary>
    private void UpdateOpenActivityState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // 如果该玩家拥有开放活动的权限，则根据活跃度是否足够显示不同开放提示
        if (GangActivityMgr.CheckCanOpenActivityByJob(gameMgr.GangMgr.SelfMemberInfo.Job))
        {
            int colorId = gameMgr.GangActivityMgr.HasEnoughActiveToOpen(_activityID) ? 13 : 14;
            openCondition.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
        }

        remainChallengeTimesLabel.gameObject.SetActive(false);
    }

    public void UpdateActivityCloseTime()
    {
        ActivityInfo info = Singleton<GameManager>.Instance.GangActivityMgr.GetActivityInfoById(_activityID);

        // The time left is rounded to a whole number, so a value such as 0.4 becomes 0 and takes
        // the closed branch.
        int activityCloseLeftTime = Mathf.RoundToInt(info.ActivityCloseLeftTime);
        if (activityCloseLeftTime == 0)
        {
            UpdateProgress(0, 0);
            UpdateOpenActivityState();
        }
        else
        {
            SetRemainChallengeTimesLabel(info.SelfInfo.Times);
        }
    }

    /// <summary>
    /// The remaining count is the daily allowance minus the used times. With DayTimes 3 and 1 used,
    /// string 4684 gets 2 and 3.
    /// </summary>
    private void SetRemainChallengeTimesLabel(int usedTimes)
    {
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(_activityID);
        remainChallengeTimesLabel.text = string.Format(LanUtil.GetLanStr(4684), config.DayTimes - usedTimes, config.DayTimes);
    }

    /// <summary>
    /// The bar shows damage dealt, not HP left. A remainHp of 0 takes the first branch without a
    /// config lookup, so monsterID may be 0 there. Example: boss Hp 1000 with 250 left gives
    /// hpPercent 0.25, so the bar is 0.75 and 0.75 is formatted with string 4717.
    /// </summary>
    private void UpdateProgress(int monsterID, int remainHp)
    {
        if (remainHp == 0)
        {
            progressBar.value = 0.0f;
            progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4004), 0);
        }
        else
        {
            MonsterConfig bossConfig = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(monsterID);
            float hpPercent = (float)remainHp / (float)bossConfig.Hp;
            float progressPercentage = 1.0f - hpPercent;
            progressBar.value = progressPercentage;
            progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4717), progressPercentage);
        }
    }

    /// <summary>
    /// The reward box uses an NGUI EventDelegate. The background's UIEventListener onClick is
    /// assigned, which replaces any earlier handler on backGo.
    /// </summary>
    private void BindEvent()
    {
        EventDelegate.Add(rewardBox.onClick, OnPreviewRewardBoxClick);
        UIEventListener.Get(backGo).onClick = OnInstaceClick;

    }

    /// <summary>
    /// Copies the configured rewards into a new list before handing it to the simple reward list
    /// tips panel.
    /// </summary>
    private void OnPreviewRewardBoxClick()
    {
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(_activityID);

        List<RewardItem> rewardList = new List<RewardItem>();
        rewardList.AddRange(config.RewardItem);
        ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleRewardListTips, 0, 0, rewardList);
    }

    /// <summary>
    /// CurActivityId is set first because the panel's open, enter and team setup buttons all read
    /// it. The damage widgets are hidden here and shown again only in the opened branch.
    /// </summary>
    private void OnInstaceClick(GameObject go)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        gameMgr.GangActivityMgr.CurActivityId = _activityID;

        DamageRankButtonGo.SetActive(false);
        damageLalParentGo.SetActive(false);

        GangActivityMgr activityMgr = gameMgr.GangActivityMgr;
        if (!activityMgr.IsActivityUnlocked(_activityID)) // 未开放
        {
            openBtn.gameObject.SetActive(false);
            enterBtn.gameObject.SetActive(false);
            unOpenBtn.SetActive(true);
        }
        else if (activityMgr.IsActivityOpened(_activityID)) // 已开启
        {
            enterBtn.gameObject.SetActive(true);
            openBtn.gameObject.SetActive(false);
            unOpenBtn.SetActive(false);

            DamageRankButtonGo.SetActive(true);
            damageLalParentGo.SetActive(true);
            // Remaining HP is read from the manager's CurActivityInfo, not from a lookup by
            // _activityID. Example: boss Hp 1000 with 250 left shows 750 damage.
            int remainHp = activityMgr.CurActivityInfo.Info.Hp;
            int bossMonsterId = GangActivityMgr.GetActivityBoss(_activityID);
            MonsterConfig bossConfig = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(bossMonsterId);
            int damage = bossConfig.Hp - remainHp;

            damageLab.text = string.Format(LanUtil.GetLanStr(4681), damage.ToString());
        }
        else
        {
            // Unlocked but not opened: only a member with member info and a job allowed to open
            // sees the open button. Everyone else sees the not-open button.
            if (gameMgr.GangMgr.SelfMemberInfo != null && GangActivityMgr.CheckCanOpenActivityByJob(gameMgr.GangMgr.SelfMemberInfo.Job))
            {
                openBtn.gameObject.SetActive(true);
                enterBtn.gameObject.SetActive(false);
                unOpenBtn.SetActive(false);
            }
            else
            {
                enterBtn.gameObject.SetActive(false);
                openBtn.gameObject.SetActive(false);
                unOpenBtn.SetActive(true);
            }
        }
    }



}
