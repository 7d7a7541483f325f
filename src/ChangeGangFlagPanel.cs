/*
 * Flag picker shared with the create-guild and guild-settings panels. The first time it opens, it
 * fills a grid with one selectable item per configured guild flag. Choosing an item raises
 * GangFlagChangedEvent with that flag id and closes the picker. Panels attach to the event only
 * while they are open, so the choice reaches whichever of them is currently showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChangeGangFlagPanel : MonoBehaviour {
    #region Bind components

    public UIGrid grid;
    public UIScrollView scrollView;
    public UIButton closeBtn;

    #endregion

    #region Event

    public event Callback<int> GangFlagChangedEvent;

    #endregion

    GangFlagInfo _templateFlagItem;
    OpenClosePanel _selfOpenClosePanel;
    List<GangFlagInfo> _flagItemList = new List<GangFlagInfo>();
    bool isFirstOpen = true;

    #region Built-In

    void Start() {
        if(grid == null || scrollView == null) {
            if(Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");

            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;

        // GangFlagInfo children already under the grid are reused as the first items. The first of
        // them becomes the clone template, so the grid needs at least one at start.
        grid.GetComponentsInChildren<GangFlagInfo>(_flagItemList);
        for(int i = 0; i < _flagItemList.Count; i++) {
            _flagItemList[i].SelectFlagEvent += OnSelectFlag;
        }
        _templateFlagItem = _flagItemList[0];
        EventDelegate.Add(closeBtn.onClick, _selfOpenClosePanel.ClosePanel);
    }

    void OnDestroy() {
        if(_selfOpenClosePanel != null) {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
        for(int i = 0; i < _flagItemList.Count; i++) {
            _flagItemList[i].SelectFlagEvent -= OnSelectFlag;
        }
    }

    #endregion

    #region Event Handler

    void OnSelectFlag(int flagId) {
        SelectFlag(flagId);
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// Items are built only on the first open; later opens keep the existing ones.
    /// </summary>
    void OnOpenPanelStart(object param) {
        if(isFirstOpen) {
            isFirstOpen = false;
            InitPanel();
        }
    }
    #endregion

    #region Help Method

    void SelectFlag(int flagId) {
        if(GangFlagChangedEvent != null) {
            GangFlagChangedEvent(flagId);
        }
    }

    void InitPanel() {
        ResourceConfig rc = ResourceConfig.GetResourceConfig((int)ResourceConfig.ResourceType.GangFlag);
        List<ResourceConfig.Resource> list = rc.configList;
        GangFlagInfo flag = null;
        // Existing items are reused by position and the template is cloned for the rest. For
        // example, 3 existing items and 5 flags give 2 clones. Existing items beyond the flag
        // count are left unchanged.
        for(int i = 0; i < list.Count; i++) {
            if(i < _flagItemList.Count) {
                flag = _flagItemList[i];
            } else {
                flag = Instantiate<GangFlagInfo>(_templateFlagItem);
                // Setting transform.parent keeps the world transform, so the template's local
                // scale is copied back afterwards.
                flag.transform.parent = grid.transform;
                flag.transform.localScale = _templateFlagItem.transform.localScale;
                flag.SelectFlagEvent += OnSelectFlag;
                _flagItemList.Add(flag);
            }
            flag.Init(list[i].id);
        }
        // Reposition lays out any new children, and ResetPosition scrolls back to the start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    #endregion
}
