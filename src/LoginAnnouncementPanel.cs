/*
 * Shows the login announcement held by LoginManager. The panel opens when the manager raises its
 * announcement event, or when a level starts with a non-empty announcement. It closes when a level
 * starts loading. Each opening rebuilds the text list from the announcement text and shows the
 * scroll bar only when it is needed.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LoginAnnouncementPanel : MonoBehaviour {
	
	public UITextList announcementText;
	private OpenClosePanel _openClosePanel;
	
	// Use this for initialization
	void Awake () {
		if (announcementText == null) {
			if (Global.DEBUG) {
				Debug.LogWarning ("LoginAnnouncementPanel bind error");
			}
			// Returning here skips every subscription, so a panel with no text list bound never
			// opens on its own.
			return;
		}
		
		_openClosePanel = GetComponent<OpenClosePanel> ();	
		
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        levelManager.LevelStartEvent += OnLevelStart;
        levelManager.LevelStartLoadingEvent += OnLevelStartLoading;
		
		LoginManager loginManager = Singleton<LoginManager>.Instance;
		loginManager.OnLoginAnnouncementEvent += OnLoginAnnouncement;		
		
	}

    private void OnDestroy()
    {
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        if (loginManager != null)
        {
            loginManager.OnLoginAnnouncementEvent -= OnLoginAnnouncement;
        }
	
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelStartEvent -= OnLevelStart;
            levelManager.LevelStartLoadingEvent -= OnLevelStartLoading;
        }
    }
		
	private void OnLevelStart(){
        if (!string.IsNullOrEmpty(Singleton<LoginManager>.Instance.Announcement))
        {
			_openClosePanel.Open (false);
		}			
	}
	
	private void OnLoginAnnouncement(){
		_openClosePanel.Open (false);		
	}
	
	
	private void OnLevelStartLoading(string level){
		_openClosePanel.Close (false);
		
	}
	
	private void OnOpenStart(object param){	
		announcementText.Clear();			
				
		// Splits only on '\n', adding one list entry per line; "A\nB" gives two entries, and a
		// trailing newline adds an empty last entry.
		string[] lines=Singleton<LoginManager>.Instance.Announcement.Split(new char[]{'\n'});
		for(int i=0;i<lines.Length;i++){
			announcementText.Add(lines[i]);
		}	
        ShowHideScrollBar();
	}	

    private void ShowHideScrollBar()
    {
        UIScrollBar scrollBar = announcementText.scrollBar as UIScrollBar;
        // A bar size of 1 means the bar fills its whole track and the text needs no scrolling, so
        // the bar is hidden.
        if (scrollBar.barSize == 1)
        {
            scrollBar.gameObject.SetActive(false);
        }
        else
        {
            scrollBar.gameObject.SetActive(true);
        }
    }
}
