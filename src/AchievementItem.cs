using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    public UIButton goBtn;
    public UIButton receiveBtn;
    public UISprite receivedSpr;
    public UILabel achievementName;
    public UILabel achievementDesc;
    public UILabel progressLabel;
    public UISlider slider;

    public UIGrid gridReward;
    public UIScrollBar scrollBar;

    private ItemIconInfo _rewardIcon;
    private List<ItemIconInfo> _rewardList;
    private int _achievementId;

    public int AchievementId
    {
        get
        {
            return _achievementId;
        }
    }

    private void Awake()
    {
        if (goBtn == null ||
            receiveBtn == null ||
            receivedSpr == null ||
            achievementName == null ||
            achievementDesc == null ||
            progressLabel == null ||
            slider == null ||
            gridReward == null ||
            scrollBar == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AchievementItem bind error");
            }
            return;
        }
    }

    public void UpdateAchievement(int id)
    {
        AchievementConfig achievementCfg = ConfigManager.Instance.AchievementConfig.GetConfigById(id);
        if (achievementCfg == null)
        {
            return;
        }

        InitRewardList();
        _achievementId = id;
        int spriteId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Achievement, achievementCfg.Difficulty);

        achievementDesc.text = LanUtil.GetLanStr(achievementCfg.Desc);
        achievementName.text = LanUtil.GetLanStr(achievementCfg.Name);

        AchievementInfo achievementInfo = GameManager.Instance.AchievementMgr.GetAchievementInfo(id);
        CondtionRewardMissionStatus status = (CondtionRewardMissionStatus)achievementInfo.Status;
        goBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.UnFinished && achievementCfg.TargetSystem.systemType != (int)SystemType.None);
        receiveBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
        receivedSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.Rewarded);

        int targetCount = achievementCfg.Condition.GetTargetCount();
        int currCount = achievementInfo.Value;
        if (achievementCfg.Condition.compareType == (int)CompareType.Greater || achievementCfg.Condition.compareType == (int)CompareType.GreaterEqual)
        {
            currCount = (status == CondtionRewardMissionStatus.Finished || CondtionRewardMissionStatus.Rewarded == status) ? 1 : 0;
        }
        float progress = (float)currCount / targetCount;
        slider.value = progress;
        progressLabel.text = string.Format(LanUtil.GetLanStr(3501), currCount, targetCount);
        UpdateReward(achievementCfg.RewardItem);
    }

    private void UpdateReward(RewardItem[] rewards)
    {
        int index = 0;
        foreach (RewardItem ri in rewards)
        {
            ItemIconInfo current;
            if (index < _rewardList.Count)
            {
                current = _rewardList[index];
            }
            else
            {
                Transform copy = _rewardIcon.transform;
                current = UnityEngine.Object.Instantiate(_rewardIcon, copy.position, copy.rotation) as ItemIconInfo;
                current.transform.parent = copy.parent;
                current.transform.localScale = copy.localScale;
                _rewardList.Add(current);
            }
            current.gameObject.SetActive(true);
            current.SetItem(ri.itemId, ri.itemCount, null);
            index++;
        }

        for (int i = index; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        gridReward.Reposition();
        gridReward.repositionNow = true;
        scrollBar.value = 0;
    }

    private int GetSpecLanID(AchievementSpecReward id)
    {
        int lanId = -1;
        switch (id)
        {
            case AchievementSpecReward.Exp:
                lanId = 3502;
                break;
            case AchievementSpecReward.Gold:
                lanId = 3503;
                break;
            case AchievementSpecReward.Linzi:
                lanId = 3504;
                break;
            case AchievementSpecReward.Soul:
                lanId = 3505;
                break;
            default:
                lanId = -1;
                break;
        }
        return lanId;
    }

    public void OnGetReward()
    {
        AchievementMgr achievementMgr = GameManager.Instance.AchievementMgr;
        AchievementRewardCheck checkRt = achievementMgr.CanReward(_achievementId);
        if (checkRt == AchievementRewardCheck.CanReward)
        {
            achievementMgr.ReqAchievementRewardMsg(_achievementId);
        }
        else if (checkRt == AchievementRewardCheck.NotFinish)
        {
            AchievementConfig achievementCfg = ConfigManager.Instance.AchievementConfig.GetConfigById(_achievementId);
            if (achievementCfg != null && achievementCfg.TargetSystem.systemType != (int)SystemType.None)
            {
                if (SceneSingleton<MainSceneUIManager>.Instance != null)
                {
                    SceneSingleton<MainSceneUIManager>.Instance.OpenTargetSystem(achievementCfg.TargetSystem);
                }
            }
            else
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3507));
            }
        }
        else if (checkRt == AchievementRewardCheck.Rewarded)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3508));
        }
    }

    private void InitRewardList()
    {
        if (_rewardList != null) return;
        _rewardList = new List<ItemIconInfo>();
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        for (int i = 0; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        _rewardIcon = _rewardList[0];
    }
}
