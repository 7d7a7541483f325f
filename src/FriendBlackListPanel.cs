/*
 * Blacklist tab of the friendship window. It refreshes the inherited lists on open and closes
 * itself from its own button, using the binding hooks and _selfOpenClose from
 * FriendshipWapContentComponent.
 */
using UnityEngine;

public class FriendBlackListPanel : FriendshipWapContentComponent
{
    #region Bind variable
    //---------------------------------------------------------------------
    // extern object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // extern value
    //---------------------------------------------------------------------
    public UIButton _closeBtn = null;
    #endregion
    //---------------------------------------------------------------------
    // private object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // private function
    //---------------------------------------------------------------------
    void Awake()
    {
        // Without the close button nothing is bound and _selfOpenClose stays null.
        if (_closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendBlackListPanel bind error");
            }
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    private void OnPanelStartOpen(object arg1)
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        // Does nothing while the panel is not open.
        if (!_selfOpenClose.IsOpened)
            return;

        UpdateLists();
    }

    private void OnPanelStartClose()
    {

    }

    private void OnCloseClick()
    {
        // Closes only this tab's OpenClosePanel.
        _selfOpenClose.Close();
    }

    #region  绑定事件
    protected override void BindEvent()
    {
        base.BindEvent();

        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        // The close button is wired after the base bindings and the open/close handlers.
        EventDelegate.Add(_closeBtn.onClick, OnCloseClick);


    }

    protected override void UnBindEvent()
    {
        base.UnBindEvent();
        // Guarded because Awake may have returned before _selfOpenClose was set.
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
    #endregion
}
