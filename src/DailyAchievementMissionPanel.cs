/*
 * Switches between a daily-mission view and an achievement view, each behind its own
 * OpenClosePanel, so opening one closes the other. Every open start of the host panel resets to
 * the daily view. Button handlers are bound in Start, after Awake has hooked the open-start event.
 */
using UnityEngine;

public class DailyAchievementMissionPanel : MonoBehaviour {

    OpenClosePanel _selfOpenClose;

    public UIButton _achievementBtn;
    public OpenClosePanel _achievementOpenClose;

    public UIButton _dailyBtn;
    public OpenClosePanel _dailyOpenClose;
	void Awake () 
    {
        if (_achievementBtn == null ||
            _achievementOpenClose == null ||
            _dailyBtn == null ||
            _dailyOpenClose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyAchievementMissionPanel bind error");
                return;
            }
           
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
	}
    void Start()
    {
        BindEvent();
    }
    void OnOpenStart(object arg1)
    {
        RefreshUI();
    }
    /// <summary>
    /// Shows the daily view first, then calls CheckHit, whose body is empty.
    /// </summary>
    void RefreshUI()
    {
        ShowDailyMission();  
        CheckHit();
    }
    void ShowAchievement()
    {
        _achievementOpenClose.Open();
        _dailyOpenClose.Close();
    }

    void ShowDailyMission()
    {
        _dailyOpenClose.Open();
        _achievementOpenClose.Close();
    }

    void CheckHit()
    {
    }

    void BindEvent()
    {
        EventDelegate.Add(_achievementBtn.onClick, ShowAchievement);
        EventDelegate.Add(_dailyBtn.onClick, ShowDailyMission);
    }
    void UnBindEvent()
    { 
        if(Singleton<GameManager>.Instance)
        {
        }
    }
    void OnDestroy()
    {
        UnBindEvent();
    }
}
