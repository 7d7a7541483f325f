/*
 * Runs a character-selection panel. On the first open it clones one template head per character
 * held by SelectCharacterMgr. After that it refreshes heads, selection marks and scroll position
 * each time the panel opens or the manager raises a change event. Clicks on any head, from the
 * cloned list or from the guide heads, go into SelectCharacter, which asks the manager to select
 * or unselect; the manager's events then repaint the heads. Heads are matched to characters by
 * position, so _headItemList[i] shows CharacterList[i], and every change handler does nothing
 * while the panel is closed. Closing clears the marks and confirms the selection, and a fight
 * button lets the player make the selected character the mission's fighting character.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectCharacterPanel1 : MonoBehaviour {
    #region 面板元件和成员
    /// <summary>
    /// 0按id排序 1按战力排序
    /// </summary>
    public UIToggle[] sortingModeToggle;
    public UIScrollView scrollView;
    public Transform boardRoot;
    public UIGrid headGrid;
    public List<GuildSelectHeadInfo> guildSelectHeadList;
    public UIButton selectFightingBtn;
    public UILabel labelFightState;

    /// <summary>
    /// Taken from the same GameObject in Awake; its IsOpened flag gates every manager-driven
    /// handler below.
    /// </summary>
    private OpenClosePanel _openClose;
    /// <summary>
    /// Captured once in Awake so CenterOnSelectedCharacter can put the board back before centering
    /// on a head.
    /// </summary>
    private Vector3 _boardInitalPostion;
    /// <summary>
    /// Head items in grid order. Entry 0 is the template itself, and index i is filled from
    /// CharacterList[i].
    /// </summary>
    private List<SelectHeadInfo1> _headItemList = new List<SelectHeadInfo1>();
    /// <summary>
    /// The grid's first child, used as item 0 and cloned for every other character.
    /// </summary>
    private SelectHeadInfo1 _templateHeadItem;
    /// <summary>
    /// Set after the first open, so the head list is built only once for the panel's lifetime.
    /// </summary>
    private bool _isInit;
    #endregion

#region Unity 内置函数
	/// <summary>
	/// Checks the inspector bindings and returns at the first failure, leaving every event
	/// unhooked. Exactly two toggles are required because the sorting handlers use indices 0 and 1.
	/// </summary>
	private void Awake() {
        if (sortingModeToggle.Length != 2)
        {
            if (Global.DEBUG)
                Debug.LogError("Sorting mode toggle count is invalid!");
            return;
        }
        for (int i = 0; i < sortingModeToggle.Length; ++i)
        {
            if (sortingModeToggle[i] == null)
            {
                if (Global.DEBUG)
                    Debug.LogWarning("Sorting mode toggle reference is null!");
                return;
            }
        }
        if (scrollView == null || boardRoot == null || headGrid == null || guildSelectHeadList == null
            || labelFightState == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SelectCharacterPanel bind error!");
            return;
        }
        // Guide heads share the list heads' click handler, so a guide click selects exactly as a
        // list click does.
        for (int i = 0; i < guildSelectHeadList.Count; ++i)
        {
            guildSelectHeadList[i].ChoseEvent += SelectCharacter;
        }

        // OpenClosePanel must sit on the same object. The open events build and refresh the list,
        // and the close-start event clears marks and confirms the selection.
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishedOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;

        // These manager events keep single heads, selection marks and the fight button current
        // while the panel is open.
        SelectCharacterMgr selectCharacterMgr = GameManager.Instance.SelectCharacterMgr;
        selectCharacterMgr.InitSelectCharacterListEvent += OnInitSelectCharacterList;
        selectCharacterMgr.SelectCharacterInfoChangedEvent += OnSelectCharacterInfoChanged;
        selectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        selectCharacterMgr.ExceedMultiSelectLimitChangedEvent += OnExceedMultiSelectLimitChanged;
        GameManager.Instance.Mission.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;

        EventDelegate.Add(sortingModeToggle[0].onChange,
                          OnChangeSortingModeToId);
        EventDelegate.Add(sortingModeToggle[1].onChange,
                          OnChangeSortingModeToFightAbility);
        EventDelegate.Add(selectFightingBtn.onClick, OnSelectFightCharacter);

        _boardInitalPostion = boardRoot.localPosition;
	}
    #endregion

    #region 面板显示管理
    /// <summary>
    /// 第一次打开时，先创建角色列表
    /// </summary>
    private void InitSelectCharacterInfoList()
    {
        // Needs one child already in the grid that carries SelectHeadInfo1; without it the method
        // returns and _headItemList stays empty.
        Transform gridTransform = headGrid.transform;
        if (gridTransform.childCount == 0)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SelectCharacterPanel grid should contains at least 1 item!");
            return;
        }

        _templateHeadItem = gridTransform.GetChild(0).GetComponent<SelectHeadInfo1>();
        if (_templateHeadItem == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SelectHeaditem should contains SelectHeadInfo component!");
            return;
        }

        // CharacterList must hold at least one entry, because item 0 is filled from index 0 before
        // the loop. With 5 characters the loop makes clones named "1" to "4".
        List<SelectCharacter> characterList = GameManager.Instance.SelectCharacterMgr.CharacterList;
        int count = characterList.Count;
        Transform templateTransform = _templateHeadItem.transform;
        _templateHeadItem.ChoseEvent += SelectCharacter;
        _headItemList.Add(_templateHeadItem);
        _templateHeadItem.name = "0";
        _templateHeadItem.UpdateCharacterHead(characterList[0]);

        for (int i = 1; i < count; ++i)
        {
            // Each clone starts at the template's world pose. It is then moved under the grid,
            // given unit scale and the template's local rotation.
            SelectHeadInfo1 headItem = (SelectHeadInfo1)GameObject.Instantiate(_templateHeadItem, templateTransform.position, templateTransform.rotation);
            
            Transform headTransform = headItem.transform;
            headTransform.parent = gridTransform;
            headTransform.localScale = Vector3.one;
            headTransform.localRotation = templateTransform.localRotation;
            headItem.name = i.ToString();
            headItem.UpdateCharacterHead(characterList[i]);
            headItem.ChoseEvent += SelectCharacter;
            _headItemList.Add(headItem);
        }

        // Lays out the new children once; opening repositions again after the heads are refreshed.
        headGrid.Reposition();
    }

    void OnDestroy()
    {
        // Unhooks handlers from list heads, guide heads, the open-close component and the
        // managers; the GameManager lookup is null-checked before use.
        for (int i = 0; i < _headItemList.Count; ++i)
        {
            _headItemList[i].ChoseEvent -= SelectCharacter;
        }
        for (int i = 0; i < guildSelectHeadList.Count; ++i)
        {
            guildSelectHeadList[i].ChoseEvent -= SelectCharacter;
        }

        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishedOpen;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
            selectCharacterMgr.InitSelectCharacterListEvent -= OnInitSelectCharacterList;
            selectCharacterMgr.SelectCharacterInfoChangedEvent -= OnSelectCharacterInfoChanged;
            selectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
            selectCharacterMgr.ExceedMultiSelectLimitChangedEvent -= OnExceedMultiSelectLimitChanged;
            gameMgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //面板打开和关闭
    //////////////////////////////////////////////////////////////////////////
    private void OnPanelStartOpen(object param)
    {
        // The list is built on the first open rather than in Awake, so CharacterList is read at
        // that moment.
        if (!_isInit)
        {
            InitSelectCharacterInfoList();
            _isInit = true;
        }

        SelectCharacterMgr selectCharacterMgr = GameManager.Instance.SelectCharacterMgr;
        // Uses CurSortingMode's integer value as the toggle index, so it must be 0 or 1.
        sortingModeToggle[(int)selectCharacterMgr.CurSortingMode].enabled = true;
        // Refresh comes before centering because centering reads the refreshed heads. Refreshing
        // also resets each head to UnSelect and then applies the manager's stored state.
        UpdateSelectCharacterInfoList();
        CenterOnSelectedCharacter();
        UpdateFightState(selectCharacterMgr.Selected);
        // Runs again because UpdateCharacterHead can hide or show heads, and the layout has to
        // follow.
        headGrid.Reposition();
    }
    private void OnPanelStartClose()
    {
        // Only head visuals are reset here; the manager's own selection goes to ConfirmSelection.
        ClearSelectState();
        GameManager.Instance.SelectCharacterMgr.ConfirmSelection();
    }
    private void OnPanelFinishedOpen()
    {
        // While the forced guide panel is open, the view re-centers on the guide character and
        // replaces the centering done at open start.
        if (UIManager.Instance.IsPanelOpend(PanelType.ForceGuidePanel))
        {
            int targetIndex = GetGuideCharacterIndex();
            scrollView.CenterOn(_headItemList[targetIndex].transform, true);
        }
    }

    /// <summary>
    /// 外部强制对可选角色列表做了修改
    /// </summary>
    private void OnInitSelectCharacterList()
    {
        // When the panel is closed nothing is refreshed here, because the next open refreshes the
        // whole list anyway.
        if (!_openClose.IsOpened)
            return;

        UpdateSelectCharacterInfoList();
        CenterOnSelectedCharacter();
    }
    private int GetSelectCharacterInfoIndex(int charId)
    {
        // Linear search by CharId through the heads. It returns -1, and logs in debug builds, when
        // no head matches; callers treat -1 as not found.
        int count = _headItemList.Count;
        for (int i = 0; i < count; ++i)
        {
            SelectHeadInfo1 headItem = _headItemList[i];
            if (headItem.Info.CharId == charId)
                return i;
        }

        if (Global.DEBUG)
            Debug.LogWarning(string.Format("Invalid select character: {0}!", charId));

        return -1;
    }
    private void OnSelectCharacterInfoChanged(SelectCharacter selectCharacter)
    {
        if (!_openClose.IsOpened)
            return;
        
        int curIndex = GetSelectCharacterInfoIndex(selectCharacter.CharId);
        if (curIndex != -1)
            _headItemList[curIndex].UpdateCharacterHead(selectCharacter);
    }
    private void OnSelectCharacterChanged(int charId, SelectState state)
    {
        if (!_openClose.IsOpened)
            return;

        int curIndex = GetSelectCharacterInfoIndex(charId);
        if (curIndex != -1)
            _headItemList[curIndex].UpdateSelectState(state);

        // Only a newly selected id updates the fight button; an unselect leaves the button and
        // label unchanged.
        if(state == SelectState.Select)
            UpdateFightState(charId);
    }
    private void OnExceedMultiSelectLimitChanged()
    {
        if (!_openClose.IsOpened)
            return;

        // Re-applies each head's state from its Info.State, so any head whose manager state
        // changed, for example into or out of Limit, is repainted.
        int count = _headItemList.Count;
        for (int i = 0; i < count; ++i)
        {
            SelectHeadInfo1 headItem = _headItemList[i];
            headItem.UpdateSelectState(headItem.Info.State);
        }
    }
    private void UpdateSelectCharacterInfoList()
    {
        SelectCharacterMgr selectCharacterMgr = GameManager.Instance.SelectCharacterMgr;
        List<SelectCharacter> characterList = selectCharacterMgr.CharacterList;
        // The setting fetched by id 1 supplies GetGuideCharacterIndex, which maps a character id
        // to a guide slot or -1.
        CharacterSetting characterSetting = ConfigManager.Instance.CharacterSetting.GetConfigById(1);
        // Walks the heads by index, so CharacterList needs at least as many entries as
        // _headItemList.
        for (int i = 0; i < _headItemList.Count; ++i)
        {
            SelectHeadInfo1 headItem = _headItemList[i];
            SelectCharacter character = characterList[i];
            headItem.UpdateCharacterHead(character);
            headItem.UpdateSelectState(character.State);

            // A character that has a guide slot also updates that guide head, passing its list
            // head's transform. Slot indices beyond the guide list are skipped.
            int guildCharIndex = characterSetting.GetGuideCharacterIndex(characterList[i].CharId);
            if (guildCharIndex != -1)
            {
                if(guildCharIndex < guildSelectHeadList.Count)
                    guildSelectHeadList[guildCharIndex].UpdateCharacterHead(characterList[i], _headItemList[i].transform);
            }
        }
    }
    private void CenterOnSelectedCharacter()
    {
        // The board is reset first so CenterOn starts from the initial position; then the
        // lowest-index selected head is centered.
        boardRoot.localPosition = _boardInitalPostion;
        int selectHeadIndex = GetSelectCharacterIndex();
        scrollView.CenterOn(_headItemList[selectHeadIndex].transform, true);
    }
    private int GetGuideCharacterIndex()
    {
        //引导时，编辑器中设置的第一个不为0的本体角色，如果没有，则默认获取第一个角色
        int selectedCharId = 0;
        for (int i = 0; i < guildSelectHeadList.Count; ++i)
        {
            int charId = guildSelectHeadList[i].CharId;
            if (charId != 0)
            {
                selectedCharId = charId;
                break;
            }
        }

        // A lookup result of -1 becomes 0, the first head.
        int index = GetSelectCharacterInfoIndex(selectedCharId);
        return (index == -1 ? 0 : index);
    }
    private int GetSelectCharacterIndex()
    {
        // Returns the smallest list index among the selected ids, or 0 when nothing is selected.
        // Example: selected heads at indices 7 and 3 give 3.
        List<int> selectedCharacterIdList = GameManager.Instance.SelectCharacterMgr.SelectedList;
        int minIndex = 0;
        if (selectedCharacterIdList.Count > 0)
        {
            minIndex = int.MaxValue;
            int index = 0;
            for (int i = 0; i < selectedCharacterIdList.Count; i++)
            {
                index = GetSelectCharacterInfoIndex(selectedCharacterIdList[i]);
                if (minIndex > index)
                    minIndex = index;
            }
        }
        return minIndex;
    }
    /// <summary>
    /// 注意这里没有重置角色列表排序状态
    /// </summary>
    private void ClearSelectState()
    {
        // Only heads in Select go back to UnSelect; heads in Limit keep their state.
        int count = _headItemList.Count;
        for (int i = 0; i < count; ++i)
        {
            SelectHeadInfo1 headItem = _headItemList[i];
            if(headItem.State == SelectState.Select)
                headItem.UpdateSelectState(SelectState.UnSelect);
        }
    }
    private void SelectCharacter(int charId)
    {
        SelectCharacterMgr selectCharacterMgr = GameManager.Instance.SelectCharacterMgr;
        // Ids not present among the heads, or ones the manager reports as not selectable, are
        // ignored.
        if (GetSelectCharacterInfoIndex(charId) == -1 || !selectCharacterMgr.IsCharacterSelectable(charId))
            return;

        // Single-select: a click on an unselected character swaps the selection by unselecting the
        // current one first (-1 means none). A click on the already selected one does nothing.
        if (selectCharacterMgr.IsSingleSelect)
        {
            if (!selectCharacterMgr.IsCharacterSelected(charId))
            {
                int selectedCharId = selectCharacterMgr.Selected;
                if (selectedCharId != -1)
                {
                    selectCharacterMgr.UnselectCharacter(selectedCharId);
                }
                selectCharacterMgr.SelectCharacter(charId);
            }
        }
        else
        {
            // Multi-select: a click toggles the character, but a new selection is refused once the
            // manager reports the limit exceeded.
            if (selectCharacterMgr.IsCharacterSelected(charId))
            {
                selectCharacterMgr.UnselectCharacter(charId);
            }
            else
            {
                if(!selectCharacterMgr.IsExceedMultiSelectLimit)
                    selectCharacterMgr.SelectCharacter(charId);
            }
        }
    }
    #endregion

    #region 面板按钮和滑动事件
    public void OnClose()
    {
        // Public entry point that closes the panel through its OpenClosePanel.
        _openClose.Close(false);
    }
    private void OnChangeSortingModeToId()
    {
        // onChange fires when a toggle turns on and when it turns off; only the one turning on
        // writes the mode, so one switch makes one write.
        if(!UIToggle.current.value)
            return;

        GameManager.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.Id;
    }
    private void OnChangeSortingModeToFightAbility()
    {
        if (!UIToggle.current.value)
            return;

        GameManager.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.FightAbility;
    }
    #endregion

    #region 出战状态

    private void OnFightingCharacterChanged(int fightingCharacterId)
    {
        if (!_openClose.IsOpened)
            return;

        // The id passed in is not used; the button is recomputed against the manager's current
        // selection.
        UpdateFightState(GameManager.Instance.SelectCharacterMgr.Selected);
    }
    private void UpdateFightState(int selectCharacter)
    {
        GameManager gameMgr = GameManager.Instance;
        SelectCharacterShowType showType = gameMgr.SelectCharacterMgr.ShowType;
        // Only ShowUnlockUsedHideLimit shows the fight button. It is enabled when the character is
        // unlocked and not already fighting, and the label picks one of two localized strings by
        // fighting state.
        if (showType == SelectCharacterShowType.ShowUnlockUsedHideLimit)
        {
            selectFightingBtn.gameObject.SetActive(true);

            bool isFighting = gameMgr.Mission.FightingCharacter == selectCharacter;
            bool isCharacterUnlocked = gameMgr.MainPlayer.IsCharacterUnlocked(selectCharacter);
            selectFightingBtn.isEnabled = !isFighting && isCharacterUnlocked;
            labelFightState.text = isFighting ? LanUtil.GetLanStr(132094) : LanUtil.GetLanStr(132093);
        }
        else
        {
            selectFightingBtn.gameObject.SetActive(false);
        }
    }
    private void OnSelectFightCharacter()
    {
        AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129368), OnConfirmSelectFightCharacter);
    }
    private void OnConfirmSelectFightCharacter(bool yesOrNo)
    {
        if(!yesOrNo)
            return;

        GameManager gameMgr = GameManager.Instance;
        SelectCharacterShowType showType = gameMgr.SelectCharacterMgr.ShowType;
        // The show type is checked again, so a confirmation that arrives after the mode changed
        // does nothing.
        if (showType == SelectCharacterShowType.ShowUnlockUsedHideLimit)
        {
            gameMgr.Mission.FightingCharacter = gameMgr.SelectCharacterMgr.Selected;
        }
    }
    #endregion
}
