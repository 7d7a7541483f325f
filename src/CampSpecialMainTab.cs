/*
 * Builds and drives the row of main-group tabs for special camps. Awake collects the tab items
 * already under the grid, hooks their selection and hides them. Init then fills one tab per main
 * camp that matches the entrance type, cloning the first tab when more are needed, selects the
 * requested group and scrolls to it. A tab click returns through OnSelect, which marks only that
 * group's tab as selected and raises SelectEvent with the group and a sub-tab reset flag. A
 * _curMainGroup of zero marks that nothing has been selected since the last Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampSpecialMainTab : MonoBehaviour
{
	public UIScrollView titleUIScrollView;

	public UIGrid gridTab;

	private CampSpecialMainTabItem _defaultTab;

	private List<CampSpecialMainTabItem> _tabList;

	private int _curMainGroup;

	private bool _isNeedResetSubTab;

	public event Callback<int, bool> SelectEvent;

	private void Awake()
	{
		if (gridTab == null || titleUIScrollView == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampSubTab component not bind! ");
			}
		}
		_tabList = new List<CampSpecialMainTabItem>();
		gridTab.GetComponentsInChildren(_tabList);
		for (int i = 0; i < _tabList.Count; i++)
		{
			CampSpecialMainTabItem campSpecialMainTabItem = _tabList[i];
			campSpecialMainTabItem.SelectEvent += OnSelect;
			campSpecialMainTabItem.gameObject.SetActive(false);
		}
		// The first tab found is the template that GetTab clones, so the grid must contain at
		// least one tab item.
		_defaultTab = _tabList[0];
	}

	private void OnDestroy()
	{
		for (int i = 0; i < _tabList.Count; i++)
		{
			_tabList[i].SelectEvent -= OnSelect;
		}
	}

	private void OnSelect(int mainGroup)
	{
		if (mainGroup != _curMainGroup)
		{
			// The reset flag is true for any switch after a group has already been selected, or
			// when Init asked for a reset. The first selection after Init, with _curMainGroup
			// still zero, passes false unless a reset was requested.
			bool arg = _curMainGroup != 0 || _isNeedResetSubTab;
			_curMainGroup = mainGroup;
			UnSelectCamp(_curMainGroup);
			if (this.SelectEvent != null)
			{
				this.SelectEvent(_curMainGroup, arg);
			}
		}
	}

	public void Init(int mainGroup, CampEntranceType entranceType, bool isNeedResetSubTab = false)
	{
		bool isGroupChanged = mainGroup != _curMainGroup;
		// Zeroing the current group lets OnSelect accept the requested group even when it equals
		// the group shown before.
		_curMainGroup = 0;
		_isNeedResetSubTab = isNeedResetSubTab;
		UpdateCampItemList(entranceType);
		int campMainTabIndex = GetCampMainTabIndex(mainGroup);
		if (campMainTabIndex != -1)
		{
			_tabList[campMainTabIndex].IsSelect = true;
		}
		if (isGroupChanged)
		{
			ResetTitleUIScrollView(mainGroup);
		}
		// The flag is cleared so that later clicks no longer see the reset request passed to this
		// Init.
		_isNeedResetSubTab = false;
	}

	private void ResetTitleUIScrollView(int mainGroup)
	{
		if (titleUIScrollView.shouldMoveVertically)
		{
			float value = 0f;
			System.Collections.Generic.List<MainCampExtend> mainCampList = Singleton<GameManager>.Instance.CampSpecialMgr.MainCampList;
			if (mainCampList.Count > 0)
			{
				int campMainTabIndex = GetCampMainTabIndex(mainGroup);
				// A vertical list scrolls to the tab's share of the list: index 2 with 8 main
				// camps gives a drag amount of 0.25. A missing tab scrolls to 0, and a horizontal
				// list is simply reset.
				value = ((campMainTabIndex == -1) ? 0f : ((float)campMainTabIndex / (float)mainCampList.Count));
			}
			titleUIScrollView.SetDragAmount(0f, value, false);
		}
		else
		{
			titleUIScrollView.ResetPosition();
		}
	}

	private void UpdateCampItemList(CampEntranceType entranceType)
	{
		System.Collections.Generic.List<MainCampExtend> mainCampList = Singleton<GameManager>.Instance.CampSpecialMgr.MainCampList;
		int count = mainCampList.Count;
		int num = 0;
		for (int i = 0; i < count; i++)
		{
			MainCampExtend mainCampExtend = mainCampList[i];
			if (CampSpecialMgr.IsTheCamp(mainCampExtend, entranceType))
			{
				// num counts only matching camps, so tabs are packed from index 0, while i keeps
				// the camp's position in the full manager list.
				CampSpecialMainTabItem tab = GetTab(num);
				// Each tab takes its display data from the first sub-tab entry of its main camp.
				tab.Init(mainCampExtend.subTabInfoList[0], i);
				num++;
			}
		}
		count = _tabList.Count;
		// Tabs beyond the matched count are hidden rather than destroyed, so the next Init can
		// reuse them.
		for (; num < count; num++)
		{
			_tabList[num].gameObject.SetActive(false);
		}
		gridTab.Reposition();
	}

	private CampSpecialMainTabItem GetTab(int index)
	{
		CampSpecialMainTabItem campSpecialMainTabItem = null;
		if (index < _tabList.Count)
		{
			campSpecialMainTabItem = _tabList[index];
		}
		else
		{
			Transform transform = _defaultTab.transform;
			// A clone is placed under the template's parent with the template's scale. It is
			// subscribed here because Awake only hooked the original children; OnDestroy
			// unsubscribes every tab in _tabList, clones included.
			campSpecialMainTabItem = Object.Instantiate(_defaultTab, transform.position, transform.rotation);
			campSpecialMainTabItem.transform.parent = transform.parent;
			campSpecialMainTabItem.transform.localScale = transform.localScale;
			campSpecialMainTabItem.SelectEvent += OnSelect;
			_tabList.Add(campSpecialMainTabItem);
		}
		campSpecialMainTabItem.gameObject.SetActive(true);
		return campSpecialMainTabItem;
	}

	private void UnSelectCamp(int mainGroup)
	{
		for (int i = 0; i < _tabList.Count; i++)
		{
			CampSpecialMainTabItem campSpecialMainTabItem = _tabList[i];
			campSpecialMainTabItem.IsSelect = campSpecialMainTabItem.MainGroup == mainGroup;
		}
	}

	public void UpdateRewardState()
	{
		for (int i = 0; i < _tabList.Count; i++)
		{
			_tabList[i].UpdateRewardStatus();
		}
	}

	private int GetCampMainTabIndex(int mainGroup)
	{
		for (int i = 0; i < _tabList.Count; i++)
		{
			CampSpecialMainTabItem campSpecialMainTabItem = _tabList[i];
			if (campSpecialMainTabItem.MainGroup == mainGroup)
			{
				return i;
			}
		}
		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find mainTab:{0}", mainGroup));
		}
		// -1 means not found; Init then skips the selection and the scroll uses 0.
		return -1;
	}
}
