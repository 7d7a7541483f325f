/*
 * Shows a small chat preview that fills from ChatMgr.PreviewChatMsg when it opens and then appends
 * each new chat message while it is open and active. Clicking the back object opens the full
 * ChatPanel. The preview shows or hides itself when the chat system's unlock state changes.
 */
using UnityEngine;

public class ChatPreviewPanel : MonoBehaviour
{
    public OpenClosePanel openClosePanel;
    
    public ChatContentPanelPreview previewContent;

    public GameObject back;

    private void Awake()
    {
        if (openClosePanel == null || previewContent == null 
            || back == null)
        {

            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatPreviewPanel bind error");
            }
            return;
        }

        // Subscriptions start here and the GameManager ones are removed in OnDestroy. They are
        // skipped entirely when a binding is missing.
        var gm = GameManager.Instance;
        gm.ChatMgr.OnNewChatEvent += OnNewChatMsg;
        gm.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
        openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        // Assigning onClick replaces any click handler already set on the back object.
        UIEventListener.Get(back).onClick = OpenChatPanel;
    }

    private void OnDestroy()
    {
        var gm = GameManager.Instance;

        if (gm != null)
        {
            gm.ChatMgr.OnNewChatEvent -= OnNewChatMsg;
             gm.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }

    }

    /// <summary>
    /// Messages from every channel are appended, with no channel filter.
    /// </summary>
    private void OnNewChatMsg(ChatChannel channel, ChatMsg chatMsg)
    {
        if (!openClosePanel.IsOpened || !gameObject.activeSelf)
        {
            return;
        }

        previewContent.NewChatMsg (chatMsg);
    }

    private void OpenChatPanel(GameObject go) 
    {
        UIManager.Instance.OpenPanel(PanelType.ChatPanel, false, null, null);
    }

    private void OnPanelStartOpen(object param) 
    {
        previewContent.UpdateChatList(GameManager.Instance.ChatMgr.PreviewChatMsg);
    }

    /// <summary>
    /// Only the chat system's unlock state is handled. The whole preview object is shown or hidden
    /// to match it.
    /// </summary>
    private void OnSystemUnlockStateChanged(SystemType type, bool isOpen, int offset)
    {
        if (type != SystemType.Chat)
        {
            return;
        }

        gameObject.SetActive(isOpen);
    }
}
