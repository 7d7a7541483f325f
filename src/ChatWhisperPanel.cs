/*
 * Runs a one-to-one whisper view with the first player in FriendShipMgr's recent list. RefreshUI
 * chooses that player and loads their conversation, and new whisper messages are appended only
 * when they pass between that player and the main player. SendMsg reads the recent player again at
 * send time and passes their name to ChatMgr after checks for content, self, silence and the
 * blacklist.
 */
using UnityEngine;

public class ChatWhisperPanel : MonoBehaviour
{
    #region UI Binder

    public UIButton sendMsgBtn;
    public UIButton emojiBtn;

    public UIInput worldMsgContentInput;
    public UILabel nameLbl;
    public ChatContentPanel chatContent;

    public OpenClosePanel emojiPanel;
    #endregion

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Id of the player in the conversation, or 0 when the recent list is empty.
    /// </summary>
    private long _playerId;

    private ChatChannel _curChatChannel = ChatChannel.Whisper;

    private void Awake()
    {
        if (sendMsgBtn == null || emojiBtn == null || worldMsgContentInput == null
            || nameLbl == null || chatContent == null || emojiPanel == null)
        {

            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatWhisperPanel bind error");
                return;
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        BindEvent();
    }

    private void OnPanelStartOpen(object param)
    {
        var chatMgr = GameManager.Instance.ChatMgr;

        RefreshUI();

        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent += OnSelectEmoji;
    }

    /// <summary>
    /// Public, so it can be called outside the open event to switch to whoever is first in the
    /// recent list. It also marks that player's recent entry as read.
    /// </summary>
    public void RefreshUI() 
    {
        RelationshipPlayer playerInfo = GameManager.Instance.FriendShipMgr.GetFirstRecentPlayer();
        if (playerInfo == null)
        {
            _playerId = 0;
        }
        else
        {
            _playerId = playerInfo.PlayerId;
        }
        var chatMgr = GameManager.Instance.ChatMgr;

        chatContent.UpdateChatList(chatMgr.GetWhisperChatMsgListByPlayerId(_playerId));

        GameManager.Instance.FriendShipMgr.SetRecentListMsgState(_playerId, false);

        // Without a partner the name label is cleared, since playerInfo is null in that case.
        if (_playerId == 0)
        {
            nameLbl.text = string.Empty;
        }
        else
        {
            nameLbl.text = string.Format(LanUtil.GetLanStr(200020), playerInfo.PlayerName);
        }
    }

    private void OnPanelStartClose()
    {
        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent -= OnSelectEmoji;
    }

    void OnSelectEmoji(string text)
    {
        worldMsgContentInput.value += text;
    }

    private void OnNewChatMsg(ChatChannel channel, ChatMsg chatMsg)
    {
        if (!_openClosePanel.IsOpened || _curChatChannel != channel)
        {
            return;
        }

        // CharInfo carries the sender and receiver ids, so a message without it cannot be matched
        // to this conversation.
        if (channel != _curChatChannel || chatMsg.CharInfo == null)
        {
            return;
        }

        long mainID = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;

        // A match needs either direction between the main player and _playerId. A whisper to or
        // from anyone else is dropped.
        var bChat = (chatMsg.CharInfo.ToPlayerId == _playerId && chatMsg.CharInfo.FromPlayerId == mainID) 
                    || (chatMsg.CharInfo.ToPlayerId == mainID && chatMsg.CharInfo.FromPlayerId == _playerId);

        if (!bChat)
        {
            return;
        }

        chatContent.NewChatMsg (chatMsg);

        // The message is shown here, so the recent entry is kept marked as read.
        GameManager.Instance.FriendShipMgr.SetRecentListMsgState(_playerId, false);
    }

    private void OnResErrorEvent(SystemType system, int errorType, int errorId)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (system != SystemType.Chat)
        {
            return;
        }

        var error = (MessageError)errorId;
        if (error == MessageError.PLAYER_OFFLINE_OR_NOT_EXIST)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(5017), null);
        }
    }

    private void OnOpenEmojiPanel()
    {
        emojiPanel.OpenPanel();
    }

    /// <summary>
    /// The recipient is read again from the recent list instead of from _playerId, so it is whoever
    /// is first right now.
    /// </summary>
    public void SendMsg()
    {
        //没有联系人
        RelationshipPlayer playerInfo = GameManager.Instance.FriendShipMgr.GetFirstRecentPlayer();
        if (playerInfo == null)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159966), null);
            return; 
        }

        var gm = GameManager.Instance;

        var chatMgr = gm.ChatMgr;

        string text = string.Empty;

        var content = NGUIText.StripSymbols(worldMsgContentInput.value);
        // Empty input returns without a tip, unlike ChatPanel.
        if(string.IsNullOrEmpty(content))
        {
            return;
        }
        text = content;

        var targetPlayerName = playerInfo.PlayerName;
        // A missing recipient name, or a name equal to the main player's own, stops the send
        // without a tip.
        if (string.IsNullOrEmpty(targetPlayerName) || targetPlayerName == gm.MainPlayer.PlayerInfo.PlayerName)
        {
            return;
        }

        if (CheckIsSilence())
        {
            return;
        }

        // A recipient on the player's blacklist is refused with a tip before any request goes out.
        if (gm.FriendShipMgr.IsInRelationshipList(RelationshipType.BlackList, targetPlayerName))
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(5051), null);
            return;
        }
        chatMgr.ReqSendWhisperMsg(targetPlayerName, text, ChatContentType.Text);
        worldMsgContentInput.value = string.Empty;
    }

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
    /// The emoji button is bound here. The open and close events are not removed in UnBindEvent.
    /// </summary>
    private void BindEvent() 
    {
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;  

        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        var gm = GameManager.Instance;

        gm.ChatMgr.OnNewChatEvent += OnNewChatMsg;

        gm.ErrorMgr.OnErrorEvent += OnResErrorEvent;

        EventDelegate.Add(emojiBtn.onClick, OnOpenEmojiPanel);
    }

    private void UnBindEvent()
    {
        var gm = GameManager.Instance;

        if (gm != null)
        {
            gm.ChatMgr.OnNewChatEvent -= OnNewChatMsg;
            gm.ErrorMgr.OnErrorEvent -= OnResErrorEvent;
        }
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
}
