/*
 * One row of the limited-time challenge list. UpdateChallengeInfo fills it from a challenge
 * instance plus its config: name, description, progress bar, reward icon and count, and which
 * action widget is visible. UpdateRestTime refreshes only the countdown, and the owning panel
 * calls it on every tick. Both buttons share OnGetReward. It re-reads the challenge's status from
 * the manager, claims the reward if the challenge is finished, and otherwise either navigates to
 * the target system or shows a tip.
 */
using UnityEngine;

public class LimitTimeChallengeItem : MonoBehaviour {

    public UISprite waitFinishSpr;
    public UIButton goBtn;
    public UIButton receiveBtn;
    public UILabel challengeNameLab;
    public UILabel challengeDescLab;
    public UILabel progressLab;
    public UISprite progressSpr;
    public ItemIconInfo rewardItemIcon;
    public UILabel rewardCountLab;
    public UILabel restTimeLab;

    /// <summary>
    /// Set only after the config lookup succeeds, so a row whose config is missing keeps its
    /// previous id.
    /// </summary>
    private int _challengeId;

    public int ChallengeId
    {
        get { return _challengeId; }
    }

    private void Awake()
    {
        // If any binding is missing, neither button gets a click handler.
        if (waitFinishSpr == null || goBtn == null || receiveBtn == null || 
            challengeNameLab == null || challengeDescLab == null || progressLab == null ||
            progressSpr == null || rewardItemIcon == null || rewardCountLab == null ||
            restTimeLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LimitTimeChallengeItem bind error");
            }
            return;
        }

        EventDelegate.Add(receiveBtn.onClick, OnGetReward);
        // Both buttons use one handler, which decides what to do from the challenge's current
        // status.
        EventDelegate.Add(goBtn.onClick, OnGetReward);
    }

    public void UpdateChallengeInfo(LimitTimeChallengeInfoIns challengeInfo)
    {
        LimitTimeChallengeConfig config = Singleton<ConfigManager>.Instance.LimitTimeChallengeConfig.GetConfigById(challengeInfo.LimitTimeChallengeId);
        if (config == null)
        {
            return;
        }

        _challengeId = challengeInfo.LimitTimeChallengeId;

        challengeNameLab.text = LanUtil.GetLanStr(config.Name);
        challengeDescLab.text = LanUtil.GetLanStr(config.Desc);
        CondtionRewardMissionStatus state = (CondtionRewardMissionStatus)challengeInfo.Status;
        // Inactive with a navigable target shows the go button. Inactive with an additionalTask
        // target shows the waiting sprite. Finished shows the receive button. Any other status
        // shows none of the three.
        goBtn.gameObject.SetActive(state == CondtionRewardMissionStatus.Inactive && config.TargetSystem.systemType != TargetSystemType.additionalTask);
        waitFinishSpr.gameObject.SetActive(state == CondtionRewardMissionStatus.Inactive && config.TargetSystem.systemType == TargetSystemType.additionalTask);
        receiveBtn.gameObject.SetActive(state == CondtionRewardMissionStatus.Finished);
        // Fill fraction is Value over Total; for example, 3 of 4 gives 0.75.
        float percent = (float)challengeInfo.Value / (float)challengeInfo.Total;
        progressSpr.fillAmount = percent;
        progressLab.text = string.Format(LanUtil.GetLanStr(101503), challengeInfo.Value, challengeInfo.Total);

        RewardItem rewardItem = config.RewardItem;
        ItemConfig itemCfg = Singleton<ConfigManager>.Instance.Item.GetConfigById(rewardItem.itemId);
        // A missing item config returns here, leaving the reward icon, count and countdown with
        // whatever they showed before.
        if (itemCfg == null)
        {
            return;
        }

        rewardItemIcon.SetItem(itemCfg.ItemID, null, 0);
        rewardCountLab.text = string.Format(LanUtil.GetLanStr(3506), rewardItem.itemCount);

        // Finished challenges hide the countdown; all other statuses show it and refresh it
        // immediately.
        if (state == CondtionRewardMissionStatus.Finished)
        {
            restTimeLab.gameObject.SetActive(false);
        }
        else
        {
            restTimeLab.gameObject.SetActive(true);
            UpdateRestTime();
        }
    }

    public void UpdateRestTime()
    {
        float leftTime = Singleton<GameManager>.Instance.LimitTimeChallengeMgr.GetChallengeLeftTime(_challengeId);
        restTimeLab.text = string.Format(LanUtil.GetLanStr(101502), leftTime.TimeToString4());
        // More than 3600 seconds left shows white, and 3600 or less shows red. For example, 4000
        // gives white and 1800 gives red.
        restTimeLab.color = leftTime > 3600 ? Color.white : Color.red;
    }

    private void OnGetReward()
    {
        LimitTimeChallengeManager mgr = Singleton<GameManager>.Instance.LimitTimeChallengeMgr;
        // Status is read from the manager at click time, not from the data last passed to
        // UpdateChallengeInfo.
        LimitTimeChallengeInfoIns challengeInfo = mgr.GetChallengeInfo(_challengeId);
        if ((CondtionRewardMissionStatus)challengeInfo.Status == CondtionRewardMissionStatus.Finished)
        {
            mgr.ReqGetReward(_challengeId);
            return;
        }

        LimitTimeChallengeConfig config = Singleton<ConfigManager>.Instance.LimitTimeChallengeConfig.GetConfigById(_challengeId);
        // Not finished: a navigable target opens its system through MainSceneUIManager, if that
        // instance exists. An additionalTask target, or a missing config, shows tip 101504
        // instead.
        if (config != null && config.TargetSystem.systemType != TargetSystemType.additionalTask)
        {
            MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainSceneUIMgr != null)
            {
                mainSceneUIMgr.OpenTargetSystem(config.TargetSystem);
            }
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101504));
        }
    }
}
