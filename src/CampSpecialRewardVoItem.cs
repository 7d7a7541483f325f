/*
 * Represents one reward entry row. Init stores the entry id and groups and sets the fixed texts.
 * UpdateInfo redraws the state, progress, claim count and reward icons from the entry. A button
 * click reloads the entry from the manager by the stored id and groups, then either shows a tip
 * about an item or sends the exchange request.
 */
using UnityEngine;

public class CampSpecialRewardVoItem : CampBaseItem
{
	public UILabel labelCampName;

	public UILabel labelCampDescribe;

	public UIButton btnGetReward;

	public UILabel labelRewardState;

	public CampLinkGroup linkGroup;

	public UILabel labelProgress;

	public UISlider progress;

	public UILabel labelRewardTimes;

	public CampRewardItem reward;

	private void Awake()
	{
		if (labelCampName == null || labelCampDescribe == null || btnGetReward == null || reward == null || labelRewardState == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampRewardVoItem component not bind!");
			}
		}
		// The click is hooked even when bindings are reported missing.
		EventDelegate.Add(btnGetReward.onClick, OnGetReward);
	}

	public override void Init(CampVoExtend campVo)
	{
		_id = campVo.Id;
		_mainGroup = campVo.MainGroup;
		_group = campVo.SubGroup;
		labelCampName.text = campVo.Name;
		labelCampDescribe.text = campVo.Describe;
		UpdateInfo(campVo);
	}

	public override void UpdateInfo(CampVoExtend campVo)
	{
		CampRewardState rewardState = campVo.RewardState;
		// The button is enabled only in the Reached state, and the state label changes text only
		// for Rewarded.
		btnGetReward.isEnabled = rewardState == CampRewardState.Reached;
		labelRewardState.text = ((rewardState != CampRewardState.Rewarded) ? LanUtil.GetLanStr(101100) : LanUtil.GetLanStr(6811));
		if (linkGroup != null)
		{
			// The link to the target system shows only while the goal is not reached.
			if (rewardState == CampRewardState.NotReach)
			{
				linkGroup.gameObject.SetActive(true);
				linkGroup.Init(campVo.TargetSystem);
			}
			else
			{
				linkGroup.gameObject.SetActive(false);
			}
		}
		// Progress is capped at the denominator, so 150 of 100 shows as 100/100 with a full
		// slider.
		int num = Mathf.Min(campVo.Numerator, campVo.Denominator);
		if (labelProgress != null)
		{
			if (campVo.Type == CampTypeExtend.CharacterPowerRecharge)
			{
				// Recharge values are divided by 100 with integer division, so 12345 of 50000
				// shows as 123/500.
				labelProgress.text = string.Format(LanUtil.GetLanStr(1004), num / 100, campVo.Denominator / 100);
			}
			else
			{
				labelProgress.text = string.Format(LanUtil.GetLanStr(1004), num, campVo.Denominator);
			}
		}
		// The character-power type hides the slider and also the link, even if the link was just
		// shown above.
		if (campVo.Type == CampTypeExtend.CharacterPower)
		{
			if (progress != null)
			{
				progress.gameObject.SetActive(false);
			}
			if (linkGroup != null)
			{
				linkGroup.gameObject.SetActive(false);
			}
		}
		else if (progress != null)
		{
			progress.gameObject.SetActive(true);
		}
		if (progress != null)
		{
			// A zero denominator leaves the slider empty instead of dividing by zero.
			progress.value = ((campVo.Denominator != 0) ? (((float)num + 0f) / (float)campVo.Denominator) : 0f);
		}
		if (labelRewardTimes != null)
		{
			// A total of -1 prints a fixed text in place of the limit.
			if (campVo.TotalRewardTimes == -1)
			{
				labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, LanUtil.GetLanStr(2201));
			}
			else
			{
				labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, campVo.TotalRewardTimes);
			}
		}
		reward.Init(campVo.GetRewardItemList());
	}

	private void OnGetReward()
	{
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		CampVoExtend campVo = campSpecialMgr.GetCampVo(_id, _mainGroup, _group);
		// A non-null result from the manager blocks the claim: a tip naming that item is shown and
		// ReqExchange is not sent.
		ItemInfo fullItemAfterReward = CampSpecialMgr.GetFullItemAfterReward(campVo.GetRewardItemList());
		if (fullItemAfterReward != null)
		{
			ItemConfig configById = Singleton<ConfigManager>.Instance.Item.GetConfigById(fullItemAfterReward.ItemId);
			string msg = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(configById.ItemName));
			Singleton<AlertMgr>.Instance.OpenSimpleTips(msg);
		}
		else
		{
			campSpecialMgr.ReqExchange(_id);
		}
	}
}
