/*
 * Friend-request tab of the friendship window. It refreshes the inherited lists when opened and
 * sends accept-all or reject-all replies through the friendship manager. _selfOpenClose,
 * UpdateLists and the BindEvent/UnBindEvent hooks come from FriendshipWapContentComponent.
 */
using UnityEngine;

public class FriendApplyPanel : FriendshipWapContentComponent
{
    #region Bind variable
    //---------------------------------------------------------------------
    // extern object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // extern value
    //---------------------------------------------------------------------
    public UIButton _oneKeyDisagreeBtn = null;
    public UIButton _oneKeyAgreeBtn = null;
    #endregion
    //---------------------------------------------------------------------
    // private object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // private function
    //---------------------------------------------------------------------
    void Awake()
    {
        // Both buttons must be bound; otherwise _selfOpenClose is never set and no events are
        // attached.
        if (_oneKeyDisagreeBtn == null || _oneKeyAgreeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendApplyPanel bind error");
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
        // Public so it can be called from outside; it does nothing while the panel is not open.
        if (!_selfOpenClose.IsOpened)
            return;

        UpdateLists();
    }

    private void OnPanelStartClose()
    {

    }

    private void OnOneKeyDisagreeClick()
    {
        ReplyAll(AnswerType.DisAgree);
    }

    private void OnOneKeyAgreeClick()
    {
        ReplyAll(AnswerType.Agree);
    }

    private void ReplyAll(AnswerType type)
    {
        // Only the NoPlayer result shows tip 159965; other results give no feedback here.
        RelationshipCheckReslut result = GameManager.Instance.FriendShipMgr.ReplyAllApply(type);
        if (result == RelationshipCheckReslut.NoPlayer)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159965), null);
        }
    }

    #region  绑定事件
    protected override void BindEvent()
    {
        // The base bindings run first, then this tab's open/close handlers and button clicks.
        base.BindEvent();

        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        EventDelegate.Add(_oneKeyDisagreeBtn.onClick, OnOneKeyDisagreeClick);
        EventDelegate.Add(_oneKeyAgreeBtn.onClick, OnOneKeyAgreeClick);
    }

    protected override void UnBindEvent()
    {
        base.UnBindEvent();
        // The null check covers teardown after Awake returned early without assigning
        // _selfOpenClose.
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
