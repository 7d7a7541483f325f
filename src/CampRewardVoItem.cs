/*
 * One claimable camp entry: name, description, claim button, progress, claim count and reward
 * icons from a CampVo. Init stores the id and groups and calls UpdateInfo, which can be called
 * again with a newer CampVo. On click, the CampVo is fetched again by the stored ids. If CampMgr
 * reports an item that the reward would fill, a tip naming it shows instead of the claim request.
 */
using UnityEngine;

public class CampRewardVoItem : CampBaseItem {
    public UILabel labelCampName;
    public UILabel labelCampDescribe;
    public UIButton btnGetReward;
    public UILabel labelRewardState;

    public CampLinkGroup linkGroup;
    public UILabel labelProgress;
    public UISlider progress;
    public UILabel labelRewardTimes;

    public CampRewardItem reward;

    private void Awake() {
        if (labelCampName == null || labelCampDescribe == null || btnGetReward == null || reward == null || labelRewardState == null) {
            if (Global.DEBUG) {
                Debug.LogError("CampRewardVoItem component not bind!");
            }
        }

        EventDelegate.Add(btnGetReward.onClick, OnGetReward);
    }


    public override void Init(CampVo campVo) {
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;
        labelCampName.text = campVo.Name;
        labelCampDescribe.text = campVo.Describe;
        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVo campVo) {
        CampRewardState state = campVo.RewardState;
        // The button is enabled only in Reached; the state label has one text for Rewarded and
        // another for all other states.
        btnGetReward.isEnabled = state == CampRewardState.Reached;
        labelRewardState.text = state == CampRewardState.Rewarded ? 
            LanUtil.GetLanStr(6811) : LanUtil.GetLanStr(101100);

        if (linkGroup != null) {
            // Links to the target system only show while the goal is not reached.
            if (state == CampRewardState.NotReached) {
                linkGroup.gameObject.SetActive(true);
                linkGroup.Init(campVo.TargetSystem);
            } else {
                linkGroup.gameObject.SetActive(false);
            }
        }

        // Numerator is clamped to Denominator: 250 of 100 shows 100/100 and a full slider.
        int value = Mathf.Min(campVo.Numerator, campVo.Denominator);
        if (labelProgress != null) {
            // For Pay, OldPlayerPay and Crush, both numbers are divided by 100 with integer
            // division, so 4550 of 10000 shows 45 and 100.
            if(campVo.Type == CampType.Pay || campVo.Type == CampType.OldPlayerPay || campVo.Type == CampType.Crush) {
                labelProgress.text = string.Format(LanUtil.GetLanStr(1004), value / 100,campVo.Denominator / 100);
            } else { 
                labelProgress.text = string.Format(LanUtil.GetLanStr(1004), value, campVo.Denominator);
            }
        }

        
        if (progress != null) {
            // A Denominator of 0 yields 0 instead of dividing.
            progress.value = campVo.Denominator == 0 ? 0 : (float)value / campVo.Denominator;
        }
        if (labelRewardTimes != null) {
            // A TotalRewardTimes of -1 shows a localized text in place of a numeric limit.
            if (campVo.TotalRewardTimes == -1) {
                labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, LanUtil.GetLanStr(2201));
            } else {
                labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, campVo.TotalRewardTimes);
            }
        }

        reward.Init(campVo.GetRewardItemList());
    }

    private void OnGetReward() {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        CampVo campVo = campMgr.GetCampVo(_id, _mainGroup, _group);
        // A non-null result names the item that blocks the claim; the request is only sent when it
        // is null.
        ItemInfo fullItemInfo = CampMgr.GetFullItemAfterReward(campVo.GetRewardItemList());
        if (fullItemInfo != null) {
            ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(fullItemInfo.ItemId);
            string str = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemConfig.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(str, null);
            return;
        }
        campMgr.ReqGetReward(_id, _mainGroup, _group);
    }
}
