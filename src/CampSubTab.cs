/*
 * Keeps the camp sub-tab strip in step with CampMgr data for a chosen main group. Items found
 * under the grid in Awake form the pool, and the first acts as the prototype for extra tabs. Init
 * loads the main camp's CampVo list, reuses or clones items for each entry, hides leftovers, sorts
 * by Group and turns one on. Turning an item on, from a click or from Init, ends in OnSelect,
 * which records the group, switches the other items off and re-raises the selection through
 * SelectEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampSubTab : MonoBehaviour
{
    public UIGrid gridTab;
    public UIScrollView scrollView;

    private CampSubTabItem _defaultTab;
    private List<CampSubTabItem> _tabList;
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

        _tabList = new List<CampSubTabItem>();
        gridTab.GetComponentsInChildren(_tabList);
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSubTabItem item = _tabList[i];
            item.SelectEvent += OnSelect;
        }

        // Indexing 0 needs at least one item under the grid when the object wakes.
        _defaultTab = _tabList[0];

        gridTab.sorting = UIGrid.Sorting.Custom;
        // SortTab maps grid children to their items, so Reposition lays them out in ascending
        // Group order.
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
        CampSubTabItem itemA = a.GetComponent<CampSubTabItem>();
        CampSubTabItem itemB = b.GetComponent<CampSubTabItem>();

        return SortTabItem(itemA, itemB);
    }

    private int SortTabItem(CampSubTabItem a, CampSubTabItem b)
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
        MainCamp main = Singleton<GameManager>.Instance.CampMgr.GetMainCampByGroup(mainGroup);

        int count = 0;
        List<CampVo> campVoList = null;
        if (main != null)
        {
            campVoList = main.subTabInfoList;
            count = campVoList.Count;
        }

        // Surplus pool items are cleared and hidden; with 4 items and 2 entries, items 2 and 3 are
        // cleared.
        for (int j = count; j < _tabList.Count; j++)
        {
            _tabList[j].Clear();
        }

        for (int i = 0; i < count; i++)
        {
            // Running past the pool makes GetTab clone the prototype, which is inserted at the
            // front of _tabList and then sorted with the rest.
            CampSubTabItem item = GetTab(i);
            item.Init(campVoList[i]);
        }

        _tabList.Sort(SortTabItem);
        gridTab.Reposition();

        if (isReset)
        {
            // After a reset no group is remembered, so the fallback below picks the first entry,
            // and the scroll view returns to its start.
            _curGroup = 0;
            scrollView.ResetPosition();
        }

        if (count > 0)
        {
            CampSubPanelType campSubPanelType = CampSubPanelType.None;
            // A remembered group survives only if some tab still has it. For example, remembered
            // group 2 with entries for groups 4 and 5 finds no tab, so campVoList[0]'s group is
            // used.
            if (_curGroup != 0)
            {
                CampSubTabItem item = GetSubTab(_curGroup);
                if (item != null)
                {
                    _curGroup = item.Group;
                    campSubPanelType = item.PanelType;
                }
            }
            if (campSubPanelType == CampSubPanelType.None)
            {
                CampVo campVo = campVoList[0];
                _curGroup = campVo.SubGroup;
                campSubPanelType = campVo.CampSubPanelType;
            }
            CampSubTabItem campSubTab = GetSubTab(_curGroup);
            // Init switched every used item off, so this switch to true is a change; it fires the
            // button's event and runs OnSelect through the item.
            campSubTab.IsSelect = true;
        }
    }

    private void UnSelectTab(int group)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSubTabItem tab = _tabList[i];
            // Only the chosen group stays on; turning the others off fires nothing.
            if (tab.Group != group)
            {
                tab.IsSelect = false;
            }
        }
    }


    private CampSubTabItem GetTab(int index)
    {
        CampSubTabItem tab = null;
        if (index < _tabList.Count)
        {
            tab = _tabList[index];
        }
        else
        {
            Transform t = _defaultTab.transform;
            tab = GameObject.Instantiate(_defaultTab, t.position, t.rotation) as CampSubTabItem;
            tab.transform.parent = t.parent;
            tab.transform.localScale = t.localScale;
            // The clone is wired to OnSelect like the pooled items and lives in _tabList, so
            // OnDestroy unhooks it as well.
            tab.SelectEvent += OnSelect;
            _tabList.Insert(0, tab);
        }
        return tab;
    }

    private CampSubTabItem GetSubTab(int group)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampSubTabItem tab = _tabList[i];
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
            CampSubTabItem tab = _tabList[i];
            tab.UpdateRewardState();
        }
    }
}
