/*
 * Recent-contacts list built on FriendshipWapContentComponent that also refreshes an attached
 * ChatWhisperPanel. Awake takes _selfOpenClose from this GameObject before BindEvent, because
 * every base handler reads it. The list refreshes when the panel starts opening and when
 * FriendShipMgr reports a new recent message.
 */
using UnityEngine;

public class RecentContactPanel : FriendshipWapContentComponent
{
    public ChatWhisperPanel _chatWhisperPanel;

    private void Awake()
    {
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    private void OnPanelStartOpen(object arg1)
    {
        RefreshUI();
    }

    /// <summary>
    /// The whisper panel is refreshed only on a full refresh, not on a new-message event.
    /// </summary>
    public void RefreshUI()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdateLists();

        _chatWhisperPanel.RefreshUI();
    }

    private void OnPanelStartClose()
    {
    }

    private void OnNewRecentMsg()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // A new message only rebuilds the list and leaves the whisper panel as it is.
        UpdateLists();
    }
    #region event
    protected override void BindEvent()
    {
        base.BindEvent();

        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        Singleton<GameManager>.Instance.FriendShipMgr.OnNewRecentMsgEvnet += OnNewRecentMsg;
    }

    protected override void UnBindEvent()
    {
        base.UnBindEvent();

        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }

        // Uses Unity's object truth test, so a destroyed GameManager is treated as absent and the
        // unsubscribe is skipped.
        if (Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.FriendShipMgr.OnNewRecentMsgEvnet -= OnNewRecentMsg;
        }
    }
    #endregion
    private void OnDestroy()
    {
        UnBindEvent();
    }
}
