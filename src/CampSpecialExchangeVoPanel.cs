/*
 * Shows a single exchange offer for one main/sub group. It takes the first entry the camp manager
 * returns and hands it to the bound item view. It then fills a time label, picks an icon item id
 * from imgNeedArr by sub group, and shows which cost sprite and count apply. Init sets all of this
 * up. UpdateInfo later refreshes only the item view and the cost, and leaves the time label and
 * icon as they were.
 */
using UnityEngine;

public class CampSpecialExchangeVoPanel : CampBasePanel
{
	public UILabel labelTime;

	public UISprite imgIcon;

	public UISprite costSoul;

	public UISprite costGold;

	public UILabel labelCostNum;

	public int[] imgNeedArr;

	public CampBaseItem campVoItem;

	private void Awake()
	{
		// Missing bindings are only reported, and only when Global.DEBUG is set; Awake carries on
		// either way.
		if (campVoItem == null || labelTime == null || imgNeedArr.Length == 0 || imgIcon == null || costSoul == null || costGold == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampSpecialExchangeVoPanel component not bind!");
			}
		}
		_openClosePanel = GetComponent<OpenClosePanel>();
	}

	public override CampSubPanelType SubPanelType
	{
		get
		{
			return CampSubPanelType.SpecialExchange;
		}
	}

	public override void Init(int mainGroup, int subGroup)
	{
		System.Collections.Generic.List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(mainGroup, subGroup);
		CampVo campVo = campVoList[0];
		campVoItem.Init(campVo);
		// A StartTime of zero uses the no-time-window text instead of a start-to-end range.
		if (campVo.StartTime == 0)
		{
			labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
		}
		else
		{
			string timeFormat = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
			string timeFormat2 = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
			labelTime.text = string.Format(LanUtil.GetLanStr(129503), timeFormat, timeFormat2);
		}
		// Sub groups index imgNeedArr from 1. A sub group past the array length falls back to the
		// first entry: with 3 entries, sub group 2 uses index 1 and sub group 5 uses index 0.
		int num = ((subGroup > imgNeedArr.Length) ? imgNeedArr[0] : imgNeedArr[subGroup - 1]);
		ResourceConfig config = null;
		ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, num, out config);
		if (resource != null)
		{
			imgIcon.atlas = config.IconAtlas;
			imgIcon.spriteName = resource.iconSprite;
		}
		UpdateCost(campVo);
	}

	public override void UpdateInfo(CampVo campVo)
	{
		campVoItem.UpdateInfo(campVo);
		UpdateCost(campVo);
	}

	private void UpdateCost(CampVo campVo)
	{
		System.Collections.Generic.List<CampBaseReward> needItemList = campVo.GetNeedItemList();
		ItemInfo itemInfo = needItemList[0].ItemInfo;
		// Only the first cost entry drives the display. The two cost sprites turn on for item ids
		// 2 and 4. Any other id hides both, while the count label is still filled.
		costGold.gameObject.SetActive(itemInfo.ItemId == 2);
		costSoul.gameObject.SetActive(itemInfo.ItemId == 4);
		labelCostNum.text = string.Format(LanUtil.GetLanStr(5910), itemInfo.ItemCount);
	}
}
