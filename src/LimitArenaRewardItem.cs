/*
 * Shows one row of the arena reward preview for a given win count. InitRewardsInfo stores the id,
 * fills the grid with item icons from that id's WinsReward list, and sets the claim markers. The
 * ItemIconInfo children found in Awake form a pool: the first is the template cloned when more
 * icons are needed, and surplus icons are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitArenaRewardItem : MonoBehaviour 
{
	public UILabel labelRewardTittle;
	public UIGrid rewardGrid;

	public UISprite canGetReward;
	public UISprite gettedWard;

	private List<ItemIconInfo> _rewardIcons; 
	private ItemIconInfo _templateIcon;

	
	private int _rewardId;

	private void Awake()
	{
		if (labelRewardTittle == null || rewardGrid == null ||
		    canGetReward == null || gettedWard == null) {
			if (Global.DEBUG) {
				Debug.LogError("LimitArenaRewardItem component not bind!");
			}
		}
		
		_rewardIcons = new List<ItemIconInfo>();
		rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardIcons);
		// Needs at least one ItemIconInfo under the grid; the first one becomes the clone
		// template.
		_templateIcon = _rewardIcons[0];
	}
	
	public void InitRewardsInfo(int id)
	{
		_rewardId = id;
		InitRewardsItemList(id);
		UpdateRewardState();
		labelRewardTittle.text = string.Format(LanUtil.GetLanStr(6708), id);
	}

	private void InitRewardsItemList(int id)
	{
		LimitArenaReward[] rewardList = LimitArenaMgr.GetLimitArenaRewardSetting(id).WinsReward;
		ItemIconInfo icon;
		int i = 0;
		int len = rewardList.Length;
		for (; i < len; ++i) {
			LimitArenaReward reward = rewardList[i];
			if (i < _rewardIcons.Count) {
				icon = _rewardIcons[i];
			} else {
				// The clone copies the template's parent, position, rotation and local scale, so
				// Reposition lays it out like the others.
				Transform t = _templateIcon.transform;
				icon = Instantiate(_templateIcon, t.position, t.rotation) as ItemIconInfo;
				icon.transform.parent = t.parent;
				icon.transform.localScale = t.localScale;
				_rewardIcons.Add(icon);
			}
			icon.SetItem(reward.id, reward.num);
			icon.gameObject.SetActive(true);
		}
		
		len = _rewardIcons.Count;
		// i continues from the reward count, so with 2 rewards and 4 pooled icons, icons 2 and 3
		// are hidden.
		for (; i < len; ++i) {
			_rewardIcons[i].gameObject.SetActive(false);
		}
		rewardGrid.Reposition();
	}

	public void UpdateRewardState()
	{
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// Claimable when the id is above the last claimed count and not above the best wins. With
		// 3 claimed and a best of 5, ids 4 and 5 are claimable, ids up to 3 show as claimed, and 6
		// shows neither marker.
		bool canGet = limitArenaMgr.GotWinTimesReward < _rewardId && _rewardId <= limitArenaMgr.CurMaxWinTimes;
		canGetReward.gameObject.SetActive(canGet);
		gettedWard.gameObject.SetActive(limitArenaMgr.GotWinTimesReward >= _rewardId);
	}
}
