/*
 * Shows one reward box of a days-gold row: progress as Ext1 over Denominator, a box sprite, and
 * markers for claimed and claimable states. The box's reward item infos are copied into a local
 * list, and clicking the box opens a tips panel with them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeDaysGoldVoItem : MonoBehaviour
{
    public UILabel progressLab;
    public UISprite reward;
    public UIButton rewardViewBtn;
    public GameObject rewarded;
    public GameObject isCanReward;

    private List<ItemInfo> _rewardList = new List<ItemInfo>();
    private void Awake()
    {
        if(progressLab==null||reward==null|| rewardViewBtn==null|| isCanReward==null)
        {
            if (Global.DEBUG) Debug.LogError("RechargeDaysGoldVoItem component not bind!");
        }
        EventDelegate.Add(rewardViewBtn.onClick, OnRewardClick);
    }

    public void Init(CampVoExtend info, string boxSprite)
    {
        // The list is cleared first so that repeated Init calls on a reused box do not pile up
        // rewards.
        _rewardList.Clear();
        progressLab.text = string.Format(LanUtil.GetLanStr(1004), info.Ext1, info.Denominator);
        for (int i = 0; i < info.GetRewardItemList().Count; i++)
        {
            _rewardList.Add(info.GetRewardItemList()[i].ItemInfo);
        }
        reward.spriteName = boxSprite;
        rewardViewBtn.normalSprite = boxSprite;
        SetRewardedState(info.RewardState);
    }

    public void SetRewardedState(CampRewardState state)
    {
        // Rewarded shows only the claimed marker and Reached only the claimable one; any other
        // state hides both.
        rewarded.SetActive(state == CampRewardState.Rewarded);
        isCanReward.SetActive(state == CampRewardState.Reached);
    }

    private void OnRewardClick()
    {
        UIManager uiManager = Singleton<UIManager>.Instance;
        if (uiManager.OpenPanel(PanelType.TotalRewardTipsPanel, false, null, null))
        {
            TotalRewardPanel rewardPanel = uiManager.GetPanel(PanelType.TotalRewardTipsPanel).GetComponent<TotalRewardPanel>();
            rewardPanel.Init(_rewardList);
        }
    }
}
