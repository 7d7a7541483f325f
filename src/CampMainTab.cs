/*
 * Builds and manages the row of main campaign tabs. Awake collects the CampMainTabItem children of
 * gridTab, hooks their SelectEvent and keeps the first as the clone template. Init fills tabs for
 * the campaigns in CampMgr.MainCampList that match the entrance type, hides the rest, marks the
 * tab for the requested main group and may rescroll the title view. A tab click reaches OnSelect,
 * which updates the highlight and raises SelectEvent with the main group and a flag; _curMainGroup
 * and _isNeedResetSubTab carry state from Init into OnSelect.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 活动tab
/// </summary>
public class CampMainTab : MonoBehaviour
{
    public UIScrollView titleUIScrollView;
    public UIGrid gridTab;

    private CampMainTabItem _defaultTab;
    private List<CampMainTabItem> _tabList;

    /// <summary>
    /// Currently selected main group; 0 means nothing has been selected since the last Init.
    /// </summary>
    private int _curMainGroup;

    /// <summary>
    /// True only while Init runs, so it affects only an OnSelect that happens before Init returns.
    /// </summary>
    private bool _isNeedResetSubTab;

    public event Callback<int, bool> SelectEvent;

    private void Awake()
    {
        if (gridTab == null || titleUIScrollView == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampSubTab component not bind! ");
        }

        _tabList = new List<CampMainTabItem>();
        gridTab.GetComponentsInChildren(_tabList);

        int listCount = _tabList.Count;
        int i = 0;
        for (i = 0; i < listCount; i++)
        {
            CampMainTabItem item = _tabList[i];
            item.SelectEvent += OnSelect;
            item.gameObject.SetActive(false);
        }

        _defaultTab = _tabList[0];
    }

    private void OnDestroy()
    {
        int listCount = _tabList.Count;
        for (int i = 0; i < listCount; i++)
        {
            _tabList[i].SelectEvent -= OnSelect;
        }
    }

    private void OnSelect(int mainGroup)
    {
        // Clicking the already selected tab raises nothing.
        if (mainGroup == _curMainGroup)
        {
            return;
        }

        // The flag is false only for the first selection after Init, while _curMainGroup is still
        // 0, unless Init asked for a sub-tab reset.
        bool sendEvent = (_curMainGroup != 0 || _isNeedResetSubTab == true);

        _curMainGroup = mainGroup;

        UnSelectCamp(_curMainGroup);

        if (SelectEvent != null)
        {
            SelectEvent(_curMainGroup, sendEvent);
        }
    }

    /// <summary>
    /// 初始化表签
    /// </summary>
    public void Init(int mainGroup, CampEntranceType entranceType, bool isNeedResetSubTab = false)
    {
        // Compared before _curMainGroup is cleared, so the title scroll resets only when the
        // requested group differs from the one last selected.
        bool sendEvent = (mainGroup != _curMainGroup);

        _curMainGroup = 0;
        _isNeedResetSubTab = isNeedResetSubTab;

        //刷新出符合的标签
        UpdateCampItemList(entranceType);

        int index = GetCampMainTabIndex(mainGroup);
        if (index != -1)
        {
            _tabList[index].IsSelect = true;
        }

        if(sendEvent)
        {
            ResetTitleUIScrollView(mainGroup);
        }

        _isNeedResetSubTab = false;
    }

    private void ResetTitleUIScrollView(int mainGroup)
    {
        if (titleUIScrollView.shouldMoveVertically)
        {
            float y = 0f;
            List<MainCamp> mainCampList = Singleton<GameManager>.Instance.CampMgr.MainCampList;
            if (mainCampList.Count > 0)
            {
                int index = GetCampMainTabIndex(mainGroup);
                // The drag amount is the tab's index divided by the MainCampList size, e.g. index
                // 3 of 10 gives 0.3; an unknown group gives 0.
                y = index == -1 ? 0 : (float)index / (float)mainCampList.Count;
            }

            titleUIScrollView.SetDragAmount(0, y, false);
        }
        else
        {
            titleUIScrollView.ResetPosition();
        }
    }

    private void UpdateCampItemList(CampEntranceType entranceType)
    {
        List<MainCamp> mainCampList = Singleton<GameManager>.Instance.CampMgr.MainCampList;
        int campCount = mainCampList.Count;
        int count = 0;
        for (int i = 0; i < campCount; i++)
        {
            MainCamp mainCamp = mainCampList[i];
            if (CampMgr.IsTheCamp(mainCamp, entranceType))
            {
                CampMainTabItem item = GetTab(count);
                // Each tab is initialised from the campaign's first sub-tab entry and from its
                // position i in the full MainCampList, not from its visible slot.
                item.Init(mainCamp.subTabInfoList[0], i);
                count++;
            }
        }

        campCount = _tabList.Count;
        for (; count < campCount; count++)
        {
            _tabList[count].gameObject.SetActive(false);
        }

        gridTab.Reposition();
    }

    private CampMainTabItem GetTab(int index)
    {
        CampMainTabItem item = null;
        if (index < _tabList.Count)
        {
            item = _tabList[index];
        }
        else
        {
            Transform template = _defaultTab.transform;
            item = Instantiate(_defaultTab, template.position, template.rotation) as CampMainTabItem;
            item.transform.parent = template.parent;
            item.transform.localScale = template.localScale;
            // Clones subscribe here, and OnDestroy unsubscribes them along with the originals
            // because all of them live in _tabList.
            item.SelectEvent += OnSelect;

            _tabList.Add(item);
        }
        item.gameObject.SetActive(true);

        return item;
    }

    private void UnSelectCamp(int mainGroup)
    {
        int campCount = _tabList.Count;
        for (int i = 0; i < campCount; i++)
        {
            CampMainTabItem item = _tabList[i];
            // Every tab whose MainGroup matches is selected, and all others are cleared.
            item.IsSelect = item.MainGroup == mainGroup;
        }
    }

    public void UpdateRewardState()
    {
        int count = _tabList.Count;
        for (int i = 0; i < count; i++)
        {
            _tabList[i].UpdateRewardStatus();
        }
    }

    /// <summary>
    /// Searches every pooled tab, hidden ones included, and returns the first match or -1.
    /// </summary>
    private int GetCampMainTabIndex(int mainGroup)
    {
        int campCount = _tabList.Count;
        for (int i = 0; i < campCount; ++i)
        {
            CampMainTabItem item = _tabList[i];
            if(item.MainGroup == mainGroup)
            {
                return i;
            }
        }

        if(Global.DEBUG)
            Debug.LogWarning(string.Format("Can't find mainTab:{0}",mainGroup));
        return -1;
    }
}
