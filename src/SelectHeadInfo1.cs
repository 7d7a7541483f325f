/*
 * Shows one character head in the selection list. UpdateCharacterHead stores the character, resets
 * the head to UnSelect and shows it only when the manager's display mode admits that character.
 * UpdateSelectState switches between the UnSelect, Select and Limit visuals. A click raises
 * ChoseEvent with the stored character id, and the subscribing panel decides what selecting means.
 */
using UnityEngine;

public class SelectHeadInfo1 : MonoBehaviour
{
    #region 公有成员
    public UnlockHead unlockHead;
    public GameObject selectEffect;
    public UIButton btnSelect;
    public GameObject explorationSp;
    #endregion

    #region 公有数据属性
    public SelectCharacter Info
    {
        get { return _info; }
    }

    public SelectState State
    {
        get { return _curState; }
    }
    #endregion

    #region 私有成员
    private SelectState _curState;
    private SelectCharacter _info;
    /// <summary>
    /// Optional; when present, its character id follows whatever character the head shows.
    /// </summary>
    private CharacterInfotip _infoTip;

    #endregion

    #region 公有事件
    /// <summary>
    /// Raised with the CharId from the most recent UpdateCharacterHead call.
    /// </summary>
    public event Callback<int> ChoseEvent;
    #endregion

    #region Unity内置事件
    void Awake()
    {
        // On a binding error the click is never wired, so ChoseEvent cannot fire from this head.
        if (unlockHead == null || btnSelect == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SelectHeadInfo bind error");
            return;
        }

        _infoTip = GetComponent<CharacterInfotip>();

        EventDelegate.Add(btnSelect.onClick, OnSelectClick);
    }
    #endregion

    #region 公有方法
    public void UpdateCharacterHead(SelectCharacter selectCharacter)
    {
        if (_infoTip != null)
        {
            _infoTip.CharacterId = selectCharacter.CharId;
        }

        _info = selectCharacter;
        _curState = SelectState.UnSelect;
        ShowSelectEffect(false);
        // The head is hidden first and shown only by a matching branch below. A show type that
        // matches no branch leaves it hidden, and a used character is hidden in every branch.
        gameObject.SetActive(false);

        SelectCharacterShowType showType = GameManager.Instance.SelectCharacterMgr.ShowType;
        if (showType == SelectCharacterShowType.ShowAllHideUsedLimit)
        {//只显示未解锁和未出战的角色
            if (!_info.Extra.isUsed)
            {
                gameObject.SetActive(true);
                unlockHead.UpdateHeadInfo(_info);
            }
        }
        else if (showType == SelectCharacterShowType.ShowUnlockHideUsedLimit)
        {//只显示已解锁的角色，不显示已出战和限制使用的角色
            if (_info.IsUnlock && !_info.Extra.isUsed)
            {
                gameObject.SetActive(true);
                unlockHead.UpdateHeadInfo(_info);
            }
        }
        else if (showType == SelectCharacterShowType.ShowUnlockUsedHideLimit || showType == SelectCharacterShowType.ShowUnlockUsedLimit)
        {//只显示已解锁和未出战的角色
            if (_info.IsUnlock && !_info.Extra.isUsed)
            {
                gameObject.SetActive(true);
                unlockHead.UpdateHeadInfo(_info);
                // In these two modes the use-state overlay is also reset to its non-limit form.
                UpdateHeadInfoUseState(false);
            }
        }

        CharacterExtraState characterState = _info.Extra.state;
        // The exploration marker shows only for the Exploration extra state; every other state
        // leaves it hidden.
        explorationSp.gameObject.SetActive(false);
        if (characterState == CharacterExtraState.None)
        {
            explorationSp.gameObject.SetActive(false);
        }
        else if (characterState == CharacterExtraState.Exploration)
        {
            explorationSp.gameObject.SetActive(true);
        }
    }
    private void UpdateHeadInfoUseState(bool isLimit)
    {
        // Locked characters keep their overlay unchanged.
        if (!_info.IsUnlock)
            return;

        CharacterUseState characterState;
        if (isLimit)
        {
            characterState = CharacterUseState.Limit;
        }
        else
        {//只用在多选模式
            characterState = _info.Extra.isUsed ? CharacterUseState.Used : CharacterUseState.UnUsed;
        }

        unlockHead.UpdateUseState(characterState, _info.Extra.state);
    }
    public void UpdateSelectState(SelectState newState)
    {
        // A call with the current state returns at once, so repeated events leave the visuals
        // untouched.
        if (_curState == newState)
            return;

        if (newState == SelectState.UnSelect)
        {
            // Leaving Limit restores the use overlay, and any other move to UnSelect hides the
            // select effect.
            if (_curState == SelectState.Limit)
            {
                UpdateHeadInfoUseState(false);
            }
            else
            {
                ShowSelectEffect(false);
            }
        }
        else if (newState == SelectState.Select)
        {
            ShowSelectEffect(true);
        }
        else if (newState == SelectState.Limit)
        {
            UpdateHeadInfoUseState(true);
        }

        _curState = newState;
    }
    private void ShowSelectEffect(bool isShow)
    {
        selectEffect.SetActive(isShow);
    }
    #endregion

    #region 按钮事件
    private void OnSelectClick()
    {
        if (ChoseEvent != null)
            ChoseEvent(_info.CharId);
    }
    #endregion
}
