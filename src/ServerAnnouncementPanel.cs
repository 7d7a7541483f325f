/*
 * Fills a UITextList with ChatMgr's server announcements each time the panel opens. It first
 * clears the list so that reopening does not duplicate lines, then shows the scroll bar only when
 * barSize is not exactly 1.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ServerAnnouncementPanel : MonoBehaviour {

    public UITextList serverAnnounceText;
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (serverAnnounceText == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerAnnouncementPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    private void OnOpenStart(object param)
    {
        serverAnnounceText.Clear();
        GameManager.Instance.ChatMgr.ServerAnnouncement.ForEach(serverAnnounceText.Add);
        ShowHideScrollBar();
    }

    void ShowHideScrollBar()
    {
        UIScrollBar scrollbar = serverAnnounceText.scrollBar as UIScrollBar;
        // A barSize of exactly 1 hides the bar, and any other value shows it.
        if (scrollbar.barSize == 1)
        {
            scrollbar.gameObject.SetActive(false);
        }
        else
        {
            scrollbar.gameObject.SetActive(true);
        }
    }
    
}
