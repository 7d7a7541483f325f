/*
 * Builds and manages the special-camp sub-tabs for one main group. Awake gathers the items already
 * under the grid, keeps the first as a template for cloning, and hooks each item's select event.
 * Init reads the main camp's sub-tab list from CampSpecialMgr, fills or clones items, sorts them
 * by group and selects one. Selecting an item, by click or by Init, runs OnSelect, which deselects
 * the rest and forwards main group, group and panel type through SelectEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class CampSpecialSubTab : MonoBehaviour
{
    public UIGrid gridTab;
    public UIScrollView scrollView;

    private CampSpecialSubTabItem _defaultTab;
    private List<CampSpecialSubTabItem> _tabList;
    public event Callback<int, int, CampSubPanelType> SelectEvent;
    private int _curGroup;
   
	
    private void Awake()
    {
        if (gridTab == null || scrollView == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("CampSubTab component not bind! ");
            }
        }

        _tabList = new List<CampSpecialSubTabItem>();
        gridTab.GetComponentsInChildren(_tabList);
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSpecialSubTabItem item = _tabList[i];
            item.SelectEvent += OnSelect;
        }

        // The grid must hold at least one item, since the first one found becomes the template
        // GetTab clones.
        _defaultTab = _tabList[0];

        gridTab.sorting = UIGrid.Sorting.Custom;
        // The grid orders children by Group ascending through SortTab, the same rule SortTabItem
        // applies to _tabList.
        gridTab.onCustomSort += SortTab;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            _tabList[i].SelectEvent -= OnSelect;
        }

        if (gridTab != null)
        {
            gridTab.onCustomSort -= SortTab;
        }
    }

    private int SortTab(Transform a, Transform b)
    {
        CampSpecialSubTabItem itemA = a.GetComponent<CampSpecialSubTabItem>();
        CampSpecialSubTabItem itemB = b.GetComponent<CampSpecialSubTabItem>();

        return SortTabItem(itemA, itemB);
    }

    private int SortTabItem(CampSpecialSubTabItem a, CampSpecialSubTabItem b)
    {
        return a.Group < b.Group ? -1 : 1;
    }

    private void OnSelect(int mainGroup, int group, CampSubPanelType panelType)
    {
        _curGroup = group;
        UnSelectTab(_curGroup);
        if (SelectEvent != null)
        {
            SelectEvent(mainGroup, group, panelType);
        }
    }


    public void Init(int mainGroup, bool isReset = false)
    {
        InitTabList(mainGroup, isReset);
    }


    private void InitTabList(int mainGroup, bool isReset = false)
    {
        MainCampExtend main = Singleton<GameManager>.Instance.CampSpecialMgr.GetMainCampByGroup(mainGroup);

        int count = 0;
        List<CampVoExtend> campVoList = null;
        if (main != null)
        {
            campVoList = main.subTabInfoList;
            count = campVoList.Count;
        }

        // Items beyond the new count are cleared and hidden; for example, 5 items and 3 entries
        // clears items 3 and 4.
        for (int j = count; j < _tabList.Count; j++)
        {
            _tabList[j].Clear();
        }

        for (int i = 0; i < count; i++)
        {
            // When the list is shorter than count, GetTab clones the template and adds the clone
            // at the front of _tabList before the sort below.
            CampSpecialSubTabItem item = GetTab(i);
            item.Init(campVoList[i]);
        }

        _tabList.Sort(SortTabItem);
        gridTab.Reposition();

        // A reset drops the remembered group, so the first entry is selected below, and the view
        // scrolls back to its start.
        if (isReset)
        {
            _curGroup = 0;
            scrollView.ResetPosition();
        }

        if (count > 0)
        {
            CampSubPanelType campSubPanelType = CampSubPanelType.None;
            // The remembered group is kept only if a tab with that group still exists. With groups
            // 1, 2, 3 and remembered 3, it stays 3. With groups 1, 2, the lookup returns null and
            // the first entry wins.
            if (_curGroup != 0)
            {
                CampSpecialSubTabItem item = GetSubTab(_curGroup);
                if (item != null)
                {
                    _curGroup = item.Group;
                    campSubPanelType = item.PanelType;
                }
            }
            if (campSubPanelType == CampSubPanelType.None)
            {
                CampVoExtend campVo = campVoList[0];
                _curGroup = campVo.SubGroup;
                campSubPanelType = campVo.CampSubPanelType;
            }
            CampSpecialSubTabItem campSubTab = GetSubTab(_curGroup);
            // Each item's Init set IsSelect to false, so this true value changes the button state.
            // That raises the button's event, which reaches OnSelect and forwards the selection.
            campSubTab.IsSelect = true;
        }
    }

    private void UnSelectTab(int group)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSpecialSubTabItem tab = _tabList[i];
            // The selected tab is skipped; turning the others off raises no event, because
            // CustomButton fires only on true.
            if (tab.Group != group)
            {
                tab.IsSelect = false;
            }
        }
    }


    private CampSpecialSubTabItem GetTab(int index)
    {
        CampSpecialSubTabItem tab = null;
        if (index < _tabList.Count)
        {
            tab = _tabList[index];
        }
        else
        {
            Transform t = _defaultTab.transform;
            // The clone copies the template's position, rotation, parent and scale. It is
            // subscribed like the original items, so OnDestroy unsubscribes it too.
            tab = GameObject.Instantiate(_defaultTab, t.position, t.rotation) as CampSpecialSubTabItem;
            tab.transform.parent = t.parent;
            tab.transform.localScale = t.localScale;
            tab.SelectEvent += OnSelect;
            _tabList.Insert(0, tab);
        }
        return tab;
    }

    private CampSpecialSubTabItem GetSubTab(int group)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSpecialSubTabItem tab = _tabList[i];
            if (tab.Group == group)
            {
                return tab;
            }
        }
        return null;
    }

    public void UpdateRewardState()
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSpecialSubTabItem tab = _tabList[i];
            tab.UpdateRewardState();
        }
    }
}
