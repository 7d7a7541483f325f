/*
 * Shows one day's login gift. InitReward fills a pool of item icons from that day's reward list.
 * UpdateRewardStatus switches the claim button between claimable, claimed and locked looks, and
 * clicking the button asks the login reward manager for the reward. The icon pool starts in Awake
 * with the template icon itself and only grows, so InitReward must run after Awake. ReceiveReward
 * hides the button and opens the shared reward panel listing the same day's items.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginGiftItem : MonoBehaviour
{
	public UILabel titleLab;
	
	public UIGrid grid;
	public ItemIconInfo templateItem;
	
	public UIButton rewardBtn;
	public UILabel rewardLab;
	public UISprite rewardSpr;
	public GameObject rewardedObj;
	
	/// <summary>
	/// Pool of icons in the grid. Index 0 is the template itself and later entries are clones.
	/// Entries beyond the current reward count are hidden, not destroyed.
	/// </summary>
	private List<ItemIconInfo> _items;
	
	/// <summary>
	/// Set by InitReward. It is used for the claim request, the locked-day countdown and the reward
	/// panel's item list.
	/// </summary>
	private int _day;
	
	private RewardPanel _rewardPanel;
	
	private void Awake()
	{
		if(null == grid ||
		   null == templateItem ||
		   null == rewardBtn ||
		   null == rewardSpr)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("LoginGiftItem bind error");
			}
			return;
		}
		
		// A click only sends a claim request for _day and changes no visuals itself.
		EventDelegate.Add(rewardBtn.onClick, GetReward);
		
		_items = new List<ItemIconInfo>();
		_items.Add(templateItem);
	}
	
	public void InitReward(int day)
	{
		_day = day;
		
		LoginRewardMgr mgr = Singleton<GameManager>.Instance.LoginRewardMgr;
		LoginNewcomerRewardsInfo info = mgr.GetLoginRewardInfo(day);
		titleLab.text = LanUtil.GetLanStr(info.Desc);
		
		// Cloning starts from the pool size. With 1 pooled icon and 4 rewards, the loop adds 3
		// clones; with fewer rewards than icons, it adds none.
		int showRewardCount = _items.Count;
		
		List<ItemInfo> rewardItems = info.GetRewards();
		
		Transform trans = templateItem.transform;
		for(; showRewardCount < rewardItems.Count; ++showRewardCount)
		{
			ItemIconInfo itemIcon = GameObject.Instantiate(templateItem, trans.position, trans.rotation) as ItemIconInfo;
			itemIcon.transform.parent = grid.transform;
			// Setting the parent keeps the world transform, so the template's local scale is
			// reapplied afterwards.
			itemIcon.transform.localScale = trans.localScale;
			_items.Add(itemIcon);
		}
		
		for(int i = 0; i < _items.Count; ++i)
		{
			ItemIconInfo item = _items[i];
			
			if(i < rewardItems.Count)
			{
				ItemInfo itemInfo = rewardItems[i];
				item.gameObject.SetActive(true);
				item.SetItem(itemInfo.ItemId, itemInfo.ItemCount, null, 0);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
		
		// The grid lays out again on its next update, because icons may have been added or hidden.
		grid.repositionNow = true;
	}
	
	private void GetReward()
	{
		LoginRewardMgr mgr = Singleton<GameManager>.Instance.LoginRewardMgr;
		if(mgr.CanGetReward(_day))
		{
			mgr.ReqLoginReward(_day);
		}
	}
	
	public void ReceiveReward()
	{
		ShowRewardPanel();
	}
	
	public void UpdateRewardStatus(LoginRewardStatus status)
	{
		if(status == LoginRewardStatus.CanReward)
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
			rewardBtn.isEnabled = true;
			// Clearing the custom material undoes the desaturated look set by the locked branch.
			rewardSpr.CustomMaterial = null;
			rewardLab.text = LanUtil.GetLanStr(6810);
		}
		else if(status == LoginRewardStatus.Rewarded)
		{
			rewardBtn.gameObject.SetActive(false);
			rewardedObj.gameObject.SetActive(true);
		}
		else
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
			rewardBtn.isEnabled = false;
			rewardSpr.CustomMaterial = Singleton<UIManager>.Instance.desaturateMaterial;
			// Locked state: the label shows the days remaining. For example, _day 5 with current
			// login day 3 formats 2 into the localized text.
			rewardLab.text = string.Format(LanUtil.GetLanStr(6812), _day - Singleton<GameManager>.Instance.LoginRewardMgr.CurLoginDay);
		}
	}
	
	public int Day { get { return _day; } }
	
	private void ShowRewardPanel()
	{
		rewardBtn.gameObject.SetActive(false);
		
		UIManager uiManager = Singleton<UIManager>.Instance;
		if(true == uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
		{
			List<RewardItem> rewards = new List<RewardItem>();
			List<ItemInfo> itemInfoList = Singleton<GameManager>.Instance.LoginRewardMgr.GetLoginRewardInfo(_day).GetRewards();
			for(int i = 0; i < itemInfoList.Count; ++i)
			{
				ItemInfo item = itemInfoList[i];
				rewards.Add(new RewardItem{ itemId = item.ItemId, itemCount = item.ItemCount});
			}
			
			// The RewardPanel component is looked up after the panel first opens and cached for
			// later calls.
			if(_rewardPanel == null)
			{
				OpenClosePanel panel = uiManager.GetPanel(PanelType.RewardPanel);
				if(panel != null)
				{
					_rewardPanel = panel.GetComponent<RewardPanel>();
				}
				
			}
			_rewardPanel.UpdateReward(rewards, null, null, false);
		}
	}
}
