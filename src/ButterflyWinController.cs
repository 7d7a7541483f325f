/*
 * Runs the result screens shown when a butterfly event finishes, chaining panels through their
 * open-finished events. When the butterfly manager reports a finish, this panel opens first. On
 * success, the win panel opens after a delay, its finished opening opens the grab panel with the
 * robbed count, and that panel's finished opening shows the button area. On failure, the lose and
 * increase panels open, and the lose panel's finished opening shows the button area. The handlers
 * are attached at each finish and detached once the button area opens, or on destroy.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ButterflyWinController: MonoBehaviour
{
    public MissionWinPanel          winPanel;
    public GrabButterflyPanel       grabButterflyPanel;
    public ButtonAreaPanel          buttonAreaPanel;

    public List<EventDelegate>      BeforePanelOpenEvent;
    public List<EventDelegate>      FirstPanelOpenEvent;

    public LosePanel                losePanel;
    public IncreaseApproachPanel    increasePanel;

    public float                    delayOpenTime = 0.0f;

    private OpenClosePanel          _selfOpenClosePanel;

    #region MONO BEHAVIOUR

    private void Awake()
    {
        // If either required panel is unbound, setup stops here, so the finish event is never
        // subscribed and none of the result panels open.
        if (grabButterflyPanel == null
            || buttonAreaPanel == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return ;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        Singleton<GameManager>.Instance.ButterflyMgr.ButterflyFinishedEvent += OnButterflyFinished;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.ButterflyMgr.ButterflyFinishedEvent -= OnButterflyFinished;
        }
    }

    #endregion

    /// <summary>
    /// Removing a handler that was never attached has no effect on a C# event, so OnDestroy can
    /// call this whether or not a finish ever happened.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if ( winPanel != null )
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenGrabButterflyPanel ;
        }

        if ( grabButterflyPanel && grabButterflyPanel.OpenClosePanel  )
        {
            grabButterflyPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel ;
        }

        if ( losePanel != null )
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel ;
        }
    }

    #region  General

    private void OnButterflyFinished( bool isSuccess )
    {
        _selfOpenClosePanel.OpenPanel();

        if ( isSuccess )
        {
            // Attaching here rather than in Awake makes the chain run once per finish;
            // OpenButtonAreaPanel detaches these handlers again.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenGrabButterflyPanel ;
            grabButterflyPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel ;
           
            OpenWinPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel ;
            losePanel.OpenClosePanel.OpenPanel();
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        EventDelegate.Execute(BeforePanelOpenEvent);

        winPanel.ShowAvatar();

        // The win panel opens after delayOpenTime in unscaled time; with the default of 0 it is
        // scheduled with no delay.
        Singleton<TimerEventMgr>.Instance.Add( delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled );
    }

    private void OpenGrabButterflyPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);
        
        int count = Singleton<GameManager>.Instance.ButterflyMgr.RobButterflyCount;
        grabButterflyPanel.SetButterflyCount(count);

        grabButterflyPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Butterfly, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        
        // Detaching here keeps a later reopen of the win, grab or lose panel from running the
        // chain again.
        UnsubscribePanelEvent();
    }

    #endregion
}
