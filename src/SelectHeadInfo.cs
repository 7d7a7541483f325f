/*
 * Drives one head cell in the selection grid, showing either an empty head or a detailed
 * UnlockHead depending on the manager's show type and the character's unlock and used flags. It
 * keeps the bound character info and its own select state; UpdateCharacterHead always resets that
 * state to UnSelect, so callers reapply the state afterwards. A click forwards the character id to
 * the list panel, which decides the selection.
 */
using UnityEngine;

public class SelectHeadInfo : MonoBehaviour {

    public GameObject emptyHead;
    public UnlockHead unlockHead;
    public SelectCharacterListPanel selectPanel;
    public GameObject selectEffect;
    public UILabel labState;

    /// <summary>
    /// Visual state last applied; UpdateSelectState compares against it to skip repeated updates.
    /// </summary>
    SelectState _curState;
    SelectCharacter _info;

    /// <summary>
    /// Optional tooltip component; only updated when it is present.
    /// </summary>
    CharacterInfotip _infoTip;

    public SelectCharacter Info { get { return _info; } }

    public SelectState State { get { return _curState; } }
 

    void Awake() {
        if (unlockHead == null || selectPanel == null 
         || selectEffect == null || labState == null) {
            if (Global.DEBUG) {
                Debug.LogError("SelectHeadInfo bind error");
            }
            return;
        }

        _infoTip = GetComponent<CharacterInfotip>();
    }

    public void UpdateCharacterHead(SelectCharacter selectCharacter) {
       if (_infoTip != null) {
            _infoTip.CharacterId = selectCharacter.CharId;
        }

        _info = selectCharacter;
        // Binding new data clears the select visuals, so a reused head never keeps another
        // character's mark.
        _curState = SelectState.UnSelect;

        ShowSelectEffect(false);
        emptyHead.SetActive(false);
        unlockHead.gameObject.SetActive(false);

        switch (Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType) {
            // NoLimit: a used character, or one that is still locked, shows the empty head; only
            // an unlocked, unused one shows details.
            case SelectCharacterShowType.ShowUnlockNoLimit:
                if (_info.Extra.isUsed) {
                    emptyHead.SetActive(true);
                }
                else {
                    if (_info.IsUnlock) {
                        unlockHead.gameObject.SetActive(true);
                        unlockHead.UpdateHeadInfo(_info);
                    }
                    else {
                        emptyHead.SetActive(true);
                    }
                }
                break;
            // HideUsedLimit: details show only for an unlocked and unused character; every other
            // case shows the empty head.
            case SelectCharacterShowType.ShowUnlockHideUsedLimit:
                unlockHead.UpdateHeadInfo(_info);
                if (_info.IsUnlock && !_info.Extra.isUsed) {
                    unlockHead.gameObject.SetActive(true);
                    unlockHead.UpdateHeadInfo(_info);
                }
                else {
                    emptyHead.SetActive(true);
                }
                break;
            // Both UsedHideLimit and UsedLimit show every unlocked character, marking used ones
            // through the use-state color.
            case SelectCharacterShowType.ShowUnlockUsedHideLimit:
            case SelectCharacterShowType.ShowUnlockUsedLimit:
                if (_info.IsUnlock) {
                    unlockHead.gameObject.SetActive(true);
                    unlockHead.UpdateHeadInfo(_info);
                    UpdateHeadInfoUseState(false);
                }
                else {
                    emptyHead.SetActive(true);
                }
                break;
        }
     
        CharacterExtraState extraState = _info.Extra.state;
        // The state label is shown for any extra state other than None; only InEscort sets its
        // text here.
        if (extraState != CharacterExtraState.None) {
            labState.gameObject.SetActive(true);
            if (extraState == CharacterExtraState.InEscort) {
                labState.text = LanUtil.GetLanStr(160027);
            }
        }
        else {
            labState.gameObject.SetActive(false);
        }
       
    }


    /// <summary>
    /// Locked characters have no detailed head, so there is nothing to color. Limit takes priority;
    /// otherwise the head is marked Used only when the character is used.
    /// </summary>
    void UpdateHeadInfoUseState(bool isLimit) {
        if (!_info.IsUnlock) {
            return;
        }

        CharacterUseState useState = CharacterUseState.None;
        if (isLimit) {
            useState = CharacterUseState.Limit;
        }
        else {
            useState = _info.Extra.isUsed ? CharacterUseState.Used : CharacterUseState.None;
        }
        unlockHead.UpdateUseState(useState, _info.Extra.state);
    }

    public void UpdateSelectState(SelectState newState) {
        if (_curState == newState) {
            return;
        }

        if (newState == SelectState.UnSelect) {
            // Leaving Limit restores the use-state coloring, and leaving Select hides the effect,
            // since each state changes a different visual.
            if (_curState == SelectState.Limit) { // last limit
                UpdateHeadInfoUseState(false);
            }
            else { //last select
                ShowSelectEffect(false);
            }
        }
        else if (newState == SelectState.Select) {
            ShowSelectEffect(true);
        }
        else if (newState == SelectState.Limit) {
            UpdateHeadInfoUseState(true);
        }

        _curState = newState;
    }

    void ShowSelectEffect(bool isShow) {
        if (isShow) {
           selectEffect.SetActive(true);
        }
        else {
            selectEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Selection is not changed here; the list panel validates the click and asks the manager.
    /// </summary>
    public void OnSelectClick() {
        selectPanel.SelectCharacter(_info.CharId);
    }
}
