/*
 * Shows one ranking reward row: a rank tag, an optional player name and a grid of item icons.
 * InitValue fills the tag and icons from a RankingReward, and SetRewardPlayer later writes a name
 * only into rows whose level range covers a single rank.
 */
using System.Collections.Generic;
using UnityEngine;
public class RechargeRankRewardItem : MonoBehaviour
{
	public UILabel rank;
	public UILabel labelName;
	public UIGrid itemGrid;

	private List<ItemIconInfo> _iconList = new List<ItemIconInfo>();
	private ItemIconInfo _templateIcon = null;
	private RankingReward _reward;
	private List<ItemInfo> _itemList = new List<ItemInfo>();
	private bool needShowName = false;

	private void Awake()
	{
		if (rank == null || labelName == null || itemGrid == null)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogError("RechargeRankRewardItem component not bind!");
			}
		}
		// The icons already under the grid are collected, and the first becomes the clone
		// template, so the grid needs at least one icon.
		itemGrid.GetComponentsInChildren(_iconList);
		_templateIcon = _iconList[0];
	}

	private void OnDestroy()
	{

	}

	public void InitValue(RankingReward reward)
	{
		_reward = reward;
		rank.text = reward.Tag;
		List<int> levels = reward.GetLevel();
		// Levels must be a pair; equal values such as 1 and 1 mark a single-rank row that shows a
		// name. Any other count returns before the name flag and icons are updated.
		if (levels.Count != 2)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarningFormat("reward levels must 2! by tar -> {0}", reward.Tag);
			}
			return;
		}
		needShowName = levels[0] == levels[1];
		if (needShowName)
		{
			labelName.text = LanUtil.GetLanStr(129495);
		}
		_itemList = reward.GetReward();
		UpdateRewards();
	}

	private void UpdateRewards()
	{
		ItemIconInfo iconInfo = null;
		int index = 0;
		// Existing icons are reused by index, the template is cloned when there are more items
		// than icons, and the extras are hidden; for example, 5 items and 3 icons clone 2, while 2
		// items hide the third icon.
		for (; index < _itemList.Count; index++)
		{
			ItemInfo itemInfo = _itemList[index];
			if (index < _iconList.Count)
			{
				iconInfo = _iconList[index];
			}
			else
			{
				Transform template = _templateIcon.transform;
				iconInfo = (ItemIconInfo)GameObject.Instantiate(_templateIcon, template.position, template.rotation);
				iconInfo.transform.parent = template.parent;
				iconInfo.transform.localScale = template.localScale;
				_iconList.Add(iconInfo);
			}
			iconInfo.SetItem(itemInfo.ItemId, itemInfo.ItemCount);
			iconInfo.gameObject.SetActive(true);
		}
		for (; index < _iconList.Count; index++)
		{
			_iconList[index].gameObject.SetActive(false);
		}
		itemGrid.Reposition();
	}

	public void SetRewardPlayer(string nameFormat)
	{
		if (!needShowName)
		{
			return;
		}
		labelName.text = nameFormat;
	}

}
