/*
 * Fills one grid row of reward icons from a shared reward list and shows the tips panel for an
 * icon when it is clicked. Init picks the row's slice of the list and reuses or clones icons from
 * a pool whose first entry is the template itself. Each icon's GameObject name holds its list
 * index so RefreshTipsUI can look the item up again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGroup : MonoBehaviour
{
	private const int DEAFUTL_SHOWTIPS_INDEX = 0;
	public UIGrid gridReward;
	public ItemIconInfo rewardIcon;
	public BagTipsPanel itemTipsPanel;

	private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
	private List<ItemInfo> _rewardItemInfoList = new List<ItemInfo>();

	void Awake()
	{
		if (gridReward == null || rewardIcon == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("ItemGroup component not bind! ");
			}
		}
		_rewardList.Add(rewardIcon);
	}

	public void Init(List<ItemInfo> rewardList, int realIndex, int maxRow)
	{
		_rewardItemInfoList = rewardList;
		itemTipsPanel.gameObject.SetActive(_rewardItemInfoList.Count > 0);
		int i = 0;
		// Row realIndex covers list indexes from realIndex*maxRow to the list end; e.g. 7 rewards
		// with maxRow 3: row 1 shows 3 icons, row 2 gets rewardCount 7 and showCount (6 % 3) + 1 =
		// 1. An empty list gives showCount 0.
		int rewardCount = Mathf.Min(rewardList.Count, (realIndex + 1) * maxRow);
		int showCount = Mathf.Min(maxRow, (rewardCount - 1) % maxRow + 1);
		ItemIconInfo iconInfo = null;

		for (; i < showCount; ++i)
		{
			int startIndex = realIndex * maxRow + i;
			ItemInfo itemInfo = rewardList[startIndex];
			ItemIconInfo itemIcon = GetItemIcon(i);
			itemIcon.gameObject.name = startIndex.ToString();
			itemIcon.SetItem(itemInfo.ItemId, itemInfo.ItemCount, null, itemInfo.Validity);
			UIEventListener.Get(itemIcon.gameObject).onClick = RefreshTipsUI;
			// Only the icon at list index 0 qualifies, so the tips panel is filled automatically
			// only by the group showing the first row.
			if(DEAFUTL_SHOWTIPS_INDEX >= startIndex)
			{
				iconInfo = itemIcon;
			}
		}
		if(iconInfo != null)
		{
			RefreshTipsUI(iconInfo.gameObject);
		}
		int total = _rewardList.Count;
		for(; i < total; ++i)
		{
			_rewardList[i].gameObject.SetActive(false);
		}
		gridReward.sorting = UIGrid.Sorting.Custom;
		gridReward.Reposition();
	}

	ItemIconInfo GetItemIcon(int index)
	{
		ItemIconInfo iconInfo = null;
		if (index < _rewardList.Count)
		{
			iconInfo = _rewardList[index];
		}
		else
		{
			Transform trans = rewardIcon.transform;
			iconInfo = (ItemIconInfo)Instantiate(rewardIcon, trans.position, trans.rotation);
			iconInfo.transform.parent = trans.parent;
			iconInfo.transform.localScale = trans.localScale;
			_rewardList.Add(iconInfo);
		}
		iconInfo.gameObject.SetActive(true);
		return iconInfo;
	}

	public bool UpdateItem(int itemId, int itemCount)
	{
		for (int i = 0; i < _rewardList.Count; ++i)
		{
			ItemIconInfo iconInfo = _rewardList[i];
			if (iconInfo.ItemId == itemId)
			{
				iconInfo.SetItem(itemId, itemCount);
				return true;
			}
		}
		return false;
	}

	void RefreshTipsUI(GameObject go)
	{
		int index = -1;
		if (int.TryParse(go.name, out index))
		{
			ItemInfo info = _rewardItemInfoList[index];
			ItemTipsParam param = new ItemTipsParam(info.ItemId, info.Validity);
			itemTipsPanel.RefreshUI(param);
		}
	}
}
