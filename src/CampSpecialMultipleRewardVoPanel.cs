/*
 * Lists every reward entry of one main/sub group in a recycling wrap list. The wrap content owns a
 * pool of item views. OnInitItemList and OnAddItem mirror that pool into _campItemList, and
 * OnUpdateItem rebinds a pooled view (wrapIndex) to the data entry at realIndex when it scrolls
 * into place. Init stores the groups, sizes the list, rewinds the scroll, and fills the time label
 * and the max-value line. UpdateInfo refreshes a single entry by id. The data list is fetched from
 * the camp manager on each use rather than kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampSpecialMultipleRewardVoPanel : CampBasePanel
{
	public UIWrapContent wrapCamp;

	public UIScrollView scrollView;

	public UILabel labelTime;

	public UILabel labelMaxNumerator;

	public UITable desTable;

	public GameObject noteRoot;

	private List<CampBaseItem> _campItemList = new List<CampBaseItem>();

	private void Awake()
	{
		if (wrapCamp == null || scrollView == null || labelTime == null || desTable == null || noteRoot == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampRewardPanel component not bind!");
			}
		}
		_openClosePanel = GetComponent<OpenClosePanel>();
		wrapCamp.onInitializeItem += OnUpdateItem;
		wrapCamp.OnInitItemList += OnInitItemList;
		wrapCamp.OnAddItemEvent += OnAddItem;
	}

	private void OnDestroy()
	{
		if (wrapCamp != null)
		{
			wrapCamp.onInitializeItem -= OnUpdateItem;
			wrapCamp.OnInitItemList -= OnInitItemList;
			wrapCamp.OnAddItemEvent -= OnAddItem;
		}
	}

	private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Wrap callbacks that arrive while the panel is not open are ignored.
		if (_openClosePanel.IsOpened)
		{
			List<CampVoExtend> campVoList = Singleton<GameManager>.Instance.CampSpecialMgr.GetCampVoList(_mainGroup, _subGroup);
			_campItemList[wrapIndex].Init(campVoList[realIndex]);
		}
	}

	public override void UpdateInfo(CampVoExtend info)
	{
		// Only a pooled view currently bound to this id is redrawn. An entry that is scrolled out
		// is picked up by OnUpdateItem when it comes back into view.
		CampBaseItem campBaseItem = FindCampItem(info.Id);
		if (campBaseItem != null)
		{
			campBaseItem.Init(info);
		}
		UpdateMaxNumerator(info.Type);
	}

	public override CampBaseItem FindCampItem(int id)
	{
		for (int i = 0; i < _campItemList.Count; i++)
		{
			CampBaseItem campBaseItem = _campItemList[i];
			if (campBaseItem.Id == id)
			{
				return campBaseItem;
			}
		}
		return null;
	}

	private void OnInitItemList()
	{
		// The pool is rebuilt in the order of wrapCamp.ItemList, which is the order OnUpdateItem
		// indexes by wrapIndex.
		_campItemList.Clear();
		List<Transform> itemList = wrapCamp.ItemList;
		for (int i = 0; i < itemList.Count; i++)
		{
			Transform transform = itemList[i];
			CampSpecialRewardVoItem component = transform.GetComponent<CampSpecialRewardVoItem>();
			_campItemList.Add(component);
		}
	}

	private void OnAddItem(Transform item)
	{
		CampSpecialRewardVoItem component = item.GetComponent<CampSpecialRewardVoItem>();
		_campItemList.Add(component);
	}

	public override CampSubPanelType SubPanelType
	{
		get
		{
			return CampSubPanelType.MultipleReward;
		}
	}

	public override void Init(int mainGroup, int subGroup)
	{
		_mainGroup = mainGroup;
		_subGroup = subGroup;
		List<CampVoExtend> campVoList = Singleton<GameManager>.Instance.CampSpecialMgr.GetCampVoList(_mainGroup, _subGroup);
		int count = campVoList.Count;
		// When the entry count is unchanged, the pooled views are refreshed explicitly; otherwise
		// the new MaxIndex is assigned. For example, 5 entries give 4 and an empty list gives -1.
		if (wrapCamp.MaxIndex == count - 1)
		{
			wrapCamp.ForceUpdateItemList();
		}
		else
		{
			wrapCamp.MaxIndex = count - 1;
		}
		scrollView.ResetPosition();
		// The time label and max-value line come from the first entry; an empty group leaves both
		// as they were.
		if (campVoList.Count > 0)
		{
			CampVoExtend campVoExtend = campVoList[0];
			if (campVoExtend.StartTime == 0)
			{
				labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
			}
			else
			{
				string timeFormat = StringBuilderExtension.GetTimeFormat1(campVoExtend.StartTime);
				string timeFormat2 = StringBuilderExtension.GetTimeFormat1(campVoExtend.OverTime);
				labelTime.text = string.Format(LanUtil.GetLanStr(129503), timeFormat, timeFormat2);
			}
			UpdateMaxNumerator(campVoExtend.Type);
		}
	}

	private void UpdateMaxNumerator(CampTypeExtend type)
	{
		// For any type other than the two character-power types, the max line is hidden and the
		// note is shown. The table is repositioned after each visibility change because its rows
		// change.
		if (type != CampTypeExtend.CharacterPower && type != CampTypeExtend.CharacterPowerRecharge)
		{
			labelMaxNumerator.gameObject.SetActive(false);
			noteRoot.SetActive(true);
			desTable.Reposition();
			return;
		}
		List<CampVoExtend> campVoList = Singleton<GameManager>.Instance.CampSpecialMgr.GetCampVoList(_mainGroup, _subGroup);
		if (campVoList.Count > 0)
		{
			CampVoExtend campVoExtend = campVoList[0];
			labelMaxNumerator.gameObject.SetActive(true);
			string lanStr = LanUtil.GetLanStr(129511);
			if (type == CampTypeExtend.CharacterPowerRecharge)
			{
				// The recharge figure is the largest Numerator in the group divided by 100 with
				// integer division, so 12345 shows as 123.
				int num = GetMaxNumerator(campVoList) / 100;
				labelMaxNumerator.text = string.Format(lanStr, num);
			}
			if (type == CampTypeExtend.CharacterPower)
			{
				// The plain character-power type keeps the line active but empty.
				labelMaxNumerator.gameObject.SetActive(true);
				labelMaxNumerator.text = string.Empty;
			}
			noteRoot.SetActive(false);
			desTable.Reposition();
		}
	}

	/// <summary>
	/// The maximum starts at 0, so an empty list or all-negative numerators give 0.
	/// </summary>
	private static int GetMaxNumerator(List<CampVoExtend> list)
	{
		int num = 0;
		for (int i = 0; i < list.Count; i++)
		{
			int numerator = list[i].Numerator;
			if (numerator > num)
			{
				num = numerator;
			}
		}
		return num;
	}
}
