/*
 * Runs the full chat window, with a world tab and a gang tab. The window opens through the
 * OpenClosePanel on the same object, which can pass a ChatChannel to preselect a tab. Picking a
 * tab through its UIToggle sets _curChatChannel and reloads that channel's list from ChatMgr.
 * SendMsg reads the shared input and checks for silence, empty text and the channel cooldown
 * before making its request. The GameManager events are bound once in Awake and removed in
 * OnDestroy, so handlers that touch the window first check IsOpened or the current channel.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(OpenClosePanel))]
public class ChatPanel : MonoBehaviour
{
    #region UI Binder

    private OpenClosePanel _openClosePanel;

    public UIToggle worldToggle;
    public GameObject worldHitGo;
    public UIToggle gangChannelToggle;
    public GameObject gangHitGo;

    public UIButton sendMsgBtn;
    public UIButton emojiBtn;

    public UIInput worldMsgContentInput;
    public ChatContentPanel chatContent;

    public OpenClosePanel emojiPanel;

    #endregion

    private ChatChannel _curChatChannel;

    /// <summary>
    /// If any required binding is missing, this returns before BindEvent, and the panel then reacts
    /// to nothing.
    /// </summary>
    private void Awake()
    {
        if (worldToggle == null || gangChannelToggle == null ||  
            sendMsgBtn == null || worldMsgContentInput == null || 
            emojiBtn == null || emojiPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        BindEvent();
    }

    /// <summary>
    /// The open parameter is unboxed as a ChatChannel. A null parameter keeps the previous
    /// _curChatChannel, so reopening without one restores the last tab.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        if(param != null)
        {
            _curChatChannel = (ChatChannel)param;  
        }

        var chatMgr = GameManager.Instance.ChatMgr;

        // A player without a gang cannot land on the gang tab, so it falls back to world.
        if (_curChatChannel == ChatChannel.Gang && !GameManager.Instance.GangMgr.HasGang)
        {
            _curChatChannel = ChatChannel.World;
        }

        // Turning a toggle on raises its onChange, which reaches OnSelectChannel through the
        // toggle handlers.
        if(SelectChannel(_curChatChannel) == false)
        {
            OnSelectChannel(_curChatChannel);
        }

        UpdateGangState();

        // Subscribed on each open and removed in OnPanelStartClose, so only one emoji subscription
        // exists while the window is open.
        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent += OnSelectEmoji;
    }

    void OnSelectEmoji(string text)
    {
        worldMsgContentInput.value +=text;
    }

    private void OnPanelStartClose() 
    {
        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent -= OnSelectEmoji;
    }

    /// <summary>
    /// UIToggle.current is the toggle that raised onChange. Only the switch to on selects a
    /// channel, so the tab being turned off is ignored.
    /// </summary>
    private void OnToggleWorldChannel()
    {
        if (UIToggle.current.value) 
        {
            OnSelectChannel(ChatChannel.World);
        }
    }

    private void OnToggleGangChannel()
    {
        if (UIToggle.current.value)
        {
            OnSelectChannel(ChatChannel.Gang);
        }
    }

    private void OnOpenEmojiPanel()
    {
        emojiPanel.OpenPanel();
    }

    private void SendMsg()
    {
        GameManager gm = GameManager.Instance;

        ChatMgr chatMgr = gm.ChatMgr;

        string text = string.Empty;

        // Silence is checked before any text is read, so a silenced player gets the remaining-time
        // tip even for empty input.
        if (CheckIsSilence())
        {
            return;
        }

        if (_curChatChannel == ChatChannel.Gang)
        {
            // Symbols are stripped before the empty check, so input made only of NGUI markup
            // counts as empty.
            text = NGUIText.StripSymbols(worldMsgContentInput.value);
            if (!CheckMsgContent(text))
            {
                return;
            }
            // The cooldown is truncated to int. For example, 2.7 seconds left shows 2 in the tip,
            // and 0.9 seconds becomes 0 and lets the message through.
            if ((int)chatMgr.GangGapTime > 0)
            {
                AlertMgr.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(159967), ((int)chatMgr.GangGapTime)), null);
                return;
            }
            else
            {
                chatMgr.ReqSendGangMsg(text, ChatContentType.Text);
                // The input is cleared only after a request is sent, so text blocked by a check
                // stays in the box.
                worldMsgContentInput.value = string.Empty;
            }
        }
        else
        {
            text = NGUIText.StripSymbols(worldMsgContentInput.value);
            if (!CheckMsgContent(text))
            {
                return;
            }

            // GM commands are tested before the cooldown, so they are not limited by WorldGapTime.
            // Every '&' is removed from the command before sending.
            if (chatMgr.IsGmCommand(text))
            {
                chatMgr.ReqSendGMMsg(text.Replace("&", string.Empty));
                worldMsgContentInput.value = string.Empty;
                return;
            }

            if ((int)chatMgr.WorldGapTime > 0)
            {
                AlertMgr.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(159967), ((int)chatMgr.WorldGapTime)), null);
                return;
            }
            else
            {
                chatMgr.ReqSendWorldMsg(text, ChatContentType.Text);
                worldMsgContentInput.value = string.Empty;
            }
        }
    }

    private bool CheckMsgContent(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159968), null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true and shows a tip that contains SilenceTime formatted by TimeToString2 while
    /// ChatMgr reports the player as silenced.
    /// </summary>
    private bool CheckIsSilence()
    {
        var mgr = GameManager.Instance.ChatMgr;

        if (mgr.IsSilence)
        {
            var contentTxt = string.Format(LanUtil.GetLanStr(5018), mgr.SilenceTime.TimeToString2());
            AlertMgr.Instance.OpenSimpleTips(contentTxt, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The gang tab is hidden when the player has no gang. This runs on open and on gang change or
    /// quit events, and does nothing while the window is closed.
    /// </summary>
    private void UpdateGangState()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var hasGang = GameManager.Instance.GangMgr.HasGang;

        gangChannelToggle.gameObject.SetActive(hasGang);
    }

    private void OnQuitGang(long gangId)
    {
        UpdateGangState();
    }

    /// <summary>
    /// A new-message dot is shown for a channel other than the current one, and only when another
    /// player spoke. The player's own messages never light it.
    /// </summary>
    private void OnNewChatMsg(ChatChannel channel, ChatMsg chatMsg)
    {
        if (_curChatChannel != channel && chatMsg.SpeakerType == SpeakerType.OtherPlayer)
        {
            UpdateNoticeNewMsg(channel, true);
        }

        // A message for a hidden or closed channel is not appended. Switching channel later
        // reloads the whole list from ChatMgr.
        if (!_openClosePanel.IsOpened || _curChatChannel != channel)
        {
            return;
        }
        chatContent.NewChatMsg (chatMsg);
    }

    /// <summary>
    /// Only the offline or missing player error of the chat system gets a tip, and only while this
    /// object is active in the hierarchy.
    /// </summary>
    private void OnResErrorEvent(SystemType system, int errorType, int errorId)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (system != SystemType.Chat)
        {
            return;
        }

        MessageError error =(MessageError) errorId;
        if (error == MessageError.PLAYER_OFFLINE_OR_NOT_EXIST)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(5017), null);
        }
    }

    private void OnSelectPlayerLink(PlayerLink playerLink)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        GameManager.Instance.ViewPlayerMgr.ViewPlayerInfo(new StrangerViewer(playerLink.PlayerId));
    }

    /// <summary>
    /// Setting a toggle that is off to true raises onChange, which selects the channel through
    /// OnToggleWorldChannel or OnToggleGangChannel.
    /// </summary>
    private bool SelectChannel(ChatChannel channel)
    {
        UIToggle  toggle = null;

        switch (channel)
        {
            case ChatChannel.World:
                toggle = worldToggle;
                break;
            case ChatChannel.Gang:
                toggle = gangChannelToggle;
                break;
            default:
                break;
        }

        if(!toggle.value)
        {
            toggle.value = true;
            return false;
        }

        return false;
    }

    /// <summary>
    /// Selecting a channel clears its dot, shows the input and replaces the content with that
    /// channel's stored messages.
    /// </summary>
    private void OnSelectChannel(ChatChannel channel)
    {
        _curChatChannel = channel;

        UpdateNoticeNewMsg(_curChatChannel, false);

        worldMsgContentInput.gameObject.SetActive(true);

        UpdateChannel();
    }

    private void UpdateChannel()
    {
        var chatMgr = GameManager.Instance.ChatMgr;

        chatContent.UpdateChatList(chatMgr.GetChatMsgList(_curChatChannel));
    }

    /// <summary>
    /// Whisper has no dot in this window, so it is ignored here.
    /// </summary>
    private void UpdateNoticeNewMsg(ChatChannel channel,bool isShow)
    {
        switch(channel)
        {
            case ChatChannel.World:
                worldHitGo.gameObject.SetActive(isShow);
                break;
            case ChatChannel.Gang:
                gangHitGo.gameObject.SetActive(isShow);
                break;
            case ChatChannel.Whisper:
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// These are called once from Awake and mirrored by UnBindEvent. Each += here needs a matching
    /// -= there, or a destroyed panel stays subscribed to GameManager events.
    /// </summary>
    private void BindEvent()
    {
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        EventDelegate.Add(worldToggle.onChange, OnToggleWorldChannel);
        EventDelegate.Add(gangChannelToggle.onChange,OnToggleGangChannel);

        EventDelegate.Add(emojiBtn.onClick, OnOpenEmojiPanel);
        EventDelegate.Add(sendMsgBtn.onClick, SendMsg);
        
        var gm = GameManager.Instance;

        gm.GangMgr.OnGangDetailChangeEvent += UpdateGangState;
        gm.GangMgr.OnQuitGangEvent += OnQuitGang;

        gm.ChatMgr.OnNewChatEvent += OnNewChatMsg;    
        gm.ErrorMgr.OnErrorEvent += OnResErrorEvent;
        gm.ChatMgr.OnSelectPlayerLinkEvent += OnSelectPlayerLink;
    }

    private void UnBindEvent() 
    {
        // _openClosePanel stays unset when Awake returned early, and GameManager.Instance may be
        // null, so both are checked before unsubscribing.
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }

        var gm = GameManager.Instance;

        if (gm != null)
        {
            gm.GangMgr.OnGangDetailChangeEvent -= UpdateGangState;
            gm.GangMgr.OnQuitGangEvent -= OnQuitGang;

            gm.ChatMgr.OnNewChatEvent -= OnNewChatMsg;
            gm.ErrorMgr.OnErrorEvent -= OnResErrorEvent;
            gm.ChatMgr.OnSelectPlayerLinkEvent -= OnSelectPlayerLink;
        }
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
    
    /// <summary>
    /// Closes the chat panel through the scene's MainSceneUIManager, if one exists.
    /// </summary>
    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainUI = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUI != null)
        {
            mainUI.ClosePanel(PanelType.ChatPanel);
        }
    }

    /// <summary>
    /// Closes the chat panel only when the current level is the gang home level.
    /// </summary>
    private void OnCloseChatMainPanel()
    {
        if(LevelManager.Instance.IsGangHomeLevel)
        {
            OnOpenMainPanel();
        }
    }
}
