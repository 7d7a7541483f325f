/*
 * Shows the character selection list as a scrolling grid of heads, one per entry of the manager's
 * CharacterList, cloned from the grid's first child. Head i always shows CharacterList entry i, so
 * a list index also identifies the character's head. The panel listens to the manager's list,
 * info, selection and limit events, but acts on them only while it is open; opening the panel
 * rebuilds and refreshes every head, so nothing is lost while it is closed. Clicks on heads come
 * back through SelectCharacter, which asks the manager to change the selection, and the manager's
 * events then update the heads.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SelectCharacterListPanel : MonoBehaviour {

    public UIScrollView scrollView;
    public Transform boardRoot;
    public UIGrid headGrid;
    public GameObject closeBtn;

    /// <summary>
    /// Panel open/close controller on the same object; its open-start and close-start events drive
    /// the refresh and the clearing of selection visuals.
    /// </summary>
    OpenClosePanel _openClose;
    /// <summary>
    /// Board position recorded in Awake so that CenterOnSelectedCharacter can scroll from the same
    /// start each time.
    /// </summary>
    Vector3 _boardInitalPostion;
    /// <summary>
    /// First child of the grid, used as the prototype for every cloned head and kept as head 0.
    /// </summary>
    SelectHeadInfo _templateHeadItem;

    /// <summary>
    /// Heads in grid order; index i matches CharacterList index i. It only grows, and surplus heads
    /// are deactivated rather than destroyed.
    /// </summary>
    List<SelectHeadInfo> _headItemList = new List<SelectHeadInfo>();


    void Awake() {
        // On a missing binding the method returns before subscribing to any event, so the panel
        // never reacts to the manager.
        if (scrollView == null || boardRoot == null || headGrid == null || closeBtn == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPanel bind error!");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;

        GameManager gm = Singleton<GameManager>.Instance;
        SelectCharacterMgr infoMgr = gm.SelectCharacterMgr;
        infoMgr.InitSelectCharacterListEvent += OnInitSelectCharacterList;
        infoMgr.SelectCharacterInfoChangedEvent += OnSelectCharacterInfoChanged;
        infoMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        infoMgr.ExceedMultiSelectLimitChangedEvent += OnExceedMultiSelectLimitChanged;

        // Captured before any scrolling so it is the board's resting position.
        _boardInitalPostion = boardRoot.localPosition;

        // init character head
        Transform gridTransform = headGrid.transform;
        if (gridTransform.childCount == 0) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPanel grid should contains at least 1 item!");
            }
            return;
        }

        // The grid must already hold one SelectHeadInfo item; without it there is no template and
        // no head can be built.
        _templateHeadItem = gridTransform.GetChild(0).GetComponent<SelectHeadInfo>();
        if (_templateHeadItem == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectHeaditem should contains SelectHeadInfo component!");
            }
            return;
        }
               
        _headItemList.Add(_templateHeadItem);
        // Heads are named by their list index ("0", "1", ...), matching their CharacterList
        // position.
        _templateHeadItem.name = "0";
    }


    void Start() {
    }

   

    /// <summary>
    /// Builds heads from scratch: the template takes entry 0 and one clone is made for each further
    /// entry, named by its index.
    /// </summary>
    void InitSelectCharacterInfoList() {
        Transform gridTransform = headGrid.transform;
        List<SelectCharacter> infoList = Singleton<GameManager>.Instance.SelectCharacterMgr.CharacterList;

        int infoCount = infoList.Count;
        Transform templateTransform = _templateHeadItem.transform;

        // add info
        _headItemList.Add(_templateHeadItem);
        _templateHeadItem.name = "0";
        _templateHeadItem.UpdateCharacterHead(infoList[0]);

        for (int i = 1; i < infoCount; i++) {
            SelectHeadInfo newHeadItem = (SelectHeadInfo)Instantiate(_templateHeadItem, templateTransform.position, templateTransform.rotation);
            Transform headTransform = newHeadItem.transform;
            // Parenting to the grid changes the local transform, so scale is reset to one and the
            // template's local rotation is copied afterwards.
            headTransform.parent = gridTransform;
            headTransform.localScale = Vector3.one;
            headTransform.localRotation = templateTransform.localRotation;

            newHeadItem.name = i.ToString();
            newHeadItem.UpdateCharacterHead(infoList[i]);

            _headItemList.Add(newHeadItem);
        }

        headGrid.Reposition();
    }

    /// <summary>
    /// Makes the head count match the character list, then binds data. With 5 heads and 7
    /// characters, clones "5" and "6" are added; with 5 heads and 3 characters, heads 3 and 4 are
    /// deactivated and kept for later reuse.
    /// </summary>
    void UpdateHeadItemsList() {
        Transform gridTransform = headGrid.transform;
        List<SelectCharacter> infoList = Singleton<GameManager>.Instance.SelectCharacterMgr.CharacterList;

        int currentHeadCount = _headItemList.Count;
        Transform templateTransform = _templateHeadItem.transform;

        // Starts at the current head count, so existing heads are reused and only the missing ones
        // are cloned.
        for (int i = currentHeadCount; i < infoList.Count; i++) {
            SelectHeadInfo newHeadItem = (SelectHeadInfo)Instantiate(_templateHeadItem, templateTransform.position, templateTransform.rotation);
            Transform headTransform = newHeadItem.transform;
            headTransform.parent = gridTransform;
            headTransform.localScale = Vector3.one;
            headTransform.localRotation = templateTransform.localRotation;

            newHeadItem.name = i.ToString();
            _headItemList.Add(newHeadItem);
        }

        for (int i = 0; i < _headItemList.Count; i++) {
            SelectHeadInfo head = _headItemList[i];
            if (i < infoList.Count) {
                head.UpdateCharacterHead(infoList[i]);
                head.gameObject.SetActive(true);
            }
            else {
                head.gameObject.SetActive(false);
            }
        }

        // Re-lays out the grid after heads were added or toggled active.
        headGrid.Reposition();
    }

    /// <summary>
    /// Unsubscribes from the manager only while the GameManager singleton still exists, since it
    /// can be gone during teardown.
    /// </summary>
    void OnDestroy() {
        if (_openClose != null) {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
       
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null) {
            SelectCharacterMgr infoMgr = gm.SelectCharacterMgr;
            infoMgr.InitSelectCharacterListEvent -= OnInitSelectCharacterList;
            infoMgr.SelectCharacterInfoChangedEvent -= OnSelectCharacterInfoChanged;
            infoMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
            infoMgr.ExceedMultiSelectLimitChangedEvent -= OnExceedMultiSelectLimitChanged;
        }
    }

    void OnPanelStartOpen(object param) {
        // init enableCloseBtn
        SelectCharacterMgr infoMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        // Whether the close button is shown is decided by the manager on every open.
        closeBtn.SetActive(infoMgr.IsEnableCloseBtn);

        // update info
        UpdateHeadItemsList();
        UpdateSelectCharacterInfoList();
    }

    void OnPanelStartClose() {
        // Only the head visuals are cleared here; the manager's selection is left unchanged.
        ClearSelectState();
    }

    void OnInitSelectCharacterList() {
        // While closed the event is ignored; the next open refreshes everything through
        // OnPanelStartOpen.
        if (!_openClose.IsOpened) {
            return;
        }

        UpdateSelectCharacterInfoList();
        CenterOnSelectedCharacter();
    }

    /// <summary>
    /// Linear search over the heads by character id, returning the head index or -1 when no head
    /// has that id.
    /// </summary>
    int GetSelectCharacterInfoIndex(int charId) {
        int length = _headItemList.Count;
        for (int i = 0; i != length; ++i) {
            SelectHeadInfo head = _headItemList[i];
            if (head.Info.CharId == charId) {
                return i;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Invalid select character: {0}!", charId));
        }

        return -1;
    }

    void OnSelectCharacterInfoChanged(SelectCharacter selectCharacter) {
        if (!_openClose.IsOpened) {
            return;
        }

        int index = GetSelectCharacterInfoIndex(selectCharacter.CharId);
        if (index != -1) {
            _headItemList[index].UpdateCharacterHead(selectCharacter);
        }
    }

    void OnSelectCharacterChanged(int charId, SelectState state) {
        if (!_openClose.IsOpened) {
            return;
        }

        int index = GetSelectCharacterInfoIndex(charId);
        if (index != -1) {
            _headItemList[index].UpdateSelectState(state);
        }
    }

    /// <summary>
    /// Re-applies each head's stored state; UpdateSelectState returns early when the state is
    /// unchanged, so only heads whose state differs are redrawn.
    /// </summary>
    void OnExceedMultiSelectLimitChanged() {
         if (!_openClose.IsOpened) {
            return;
        }

        for (int i = 0; i < _headItemList.Count; ++i) {
            SelectHeadInfo head = _headItemList[i]; 
            head.UpdateSelectState(head.Info.State);
        }
    }

    /// <summary>
    /// UpdateCharacterHead resets a head to UnSelect, so the stored state has to be applied after
    /// it; in the other order the selection marks would be wiped.
    /// </summary>
    void UpdateSelectCharacterInfoList() {
        SelectCharacterMgr infoMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        List<SelectCharacter> infoList = infoMgr.CharacterList;
        for (int i = 0; i < _headItemList.Count; ++i) {
            SelectHeadInfo head = _headItemList[i];
            SelectCharacter info = infoList[i];
            head.UpdateCharacterHead(info);
            head.UpdateSelectState(info.State);
        }
    }

    /// <summary>
    /// The board is put back to its initial position before centering, so the scroll always starts
    /// from the same offset.
    /// </summary>
    void CenterOnSelectedCharacter() {
        boardRoot.localPosition = _boardInitalPostion;

        int center = GetSelectCharacterIndex();
        scrollView.CenterOn(_headItemList[center].transform, true);
    }

    /// <summary>
    /// Returns the lowest head index among the selected ids, or 0 when nothing is selected.
    /// Example: selected ids found at heads 4 and 2 give 2.
    /// </summary>
    int  GetSelectCharacterIndex() {
        List<int> charIdList = Singleton<GameManager>.Instance.SelectCharacterMgr.SelectedList;

        int index = 0;
        if (charIdList.Count > 0) {
            index = int.MaxValue;

            int infoIndex = 0;
            for (int i = 0; i < charIdList.Count; i++) {
                infoIndex = GetSelectCharacterInfoIndex(charIdList[i]);
                if (index > infoIndex) {
                    index = infoIndex;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Only heads in Select go back to UnSelect; heads in Limit keep their state.
    /// </summary>
    void ClearSelectState() {
        int length = _headItemList.Count;
        for (int i = 0; i != length; ++i) {
            SelectHeadInfo head = _headItemList[i];
            if (head.State == SelectState.Select) {
                head.UpdateSelectState(SelectState.UnSelect);
            }
        }
    }

    /// <summary>
    /// Entry point for head clicks. Ids with no head, and characters the manager marks as not
    /// selectable, are ignored.
    /// </summary>
    public void SelectCharacter(int charId) {
        SelectCharacterMgr infoMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        if (GetSelectCharacterInfoIndex(charId) == -1 || !infoMgr.IsCharacterSelectable(charId)) {
            return;
        }

        // In single-select mode, clicking the selected character does nothing; otherwise the
        // previous selection (-1 means none) is dropped before the new one is made, so at most one
        // is ever selected.
        if (infoMgr.IsSingleSelect) {
            if (!infoMgr.IsCharacterSelected(charId)) {
                int oldChar = infoMgr.Selected;
                if (oldChar != -1) {
                    infoMgr.UnselectCharacter(oldChar);
                }

                infoMgr.SelectCharacter(charId);
            }
        }
        else {
            if (infoMgr.IsCharacterSelected(charId)) {
                infoMgr.UnselectCharacter(charId);
            }
            else if (!infoMgr.IsExceedMultiSelectLimit) {
                infoMgr.SelectCharacter(charId);
            }
        }
            
    }

    /// <summary>
    /// The panel is closed first, then the manager commits the current selection.
    /// </summary>
    public void OnClose() {
        _openClose.Close(false);

        Singleton<GameManager>.Instance.SelectCharacterMgr.ConfirmSelection();
    }


    /// <summary>
    /// Toggle change callbacks fire on both on and off; only the toggle turning on sets the mode,
    /// so a switch between the two toggles sets it once.
    /// </summary>
    void OnChangeSortingModeToId() {
        if (!UIToggle.current.value) {
            return;
        }

        Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.Id;
    }


    void OnChangeSortingModeToFightAbility() {
        if (!UIToggle.current.value) {
            return;
        }

        Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.FightAbility;
    }
}
