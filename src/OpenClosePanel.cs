/*
 * Opens and closes a UI panel by showing or hiding it, optionally through open and close tweens,
 * and announces each phase to listeners: C# events, inspector EventDelegate lists and, for panels
 * with a panelType, UIManager. _isOpened flips as soon as Open or Close is called. _isOpenFinished
 * and _isCloseFinished track whether the matching finish step has run, so an open can interrupt a
 * close and the reverse. Finish steps are reached from the tween's onFinished, from an optional
 * expiry timer, or directly when no tween plays. Awake registers the panel with UIManager and
 * binds the tween callbacks before Init sets the initial state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenClosePanel : MonoBehaviour
{
    public bool isOptimize;
    public bool isInitialOpened;
    public PanelType panelType;
    public PanelGroup panelGroup = PanelGroup.Main;
    public UIPlayTween openTween;
    public bool openForward = true;
    public bool closeForward = true;
    public UIPlayTween closeTween;
    public List<EventDelegate> OpenStartEvent = new List<EventDelegate>();
    public List<EventDelegate> OpenFinishedEvent = new List<EventDelegate>();
    public List<EventDelegate> CloseStartEvent = new List<EventDelegate>();
    public List<EventDelegate> CloseFinishedEvent = new List<EventDelegate>();
    public float openFinishedExpireTime;//if not set this value, OpenFinish do not run if tween is interrupt
    public float closeFinishedExpireTime;//if not set this value, CloseFinish do not run if tween is interrupt

    public bool autoBindTweenFinished = true;//use this flag to disable auto add EventDelegate for open,close tween finish
    public bool isInitCloseOnAwake = false; //used to fix fake active problem for dynamically loaded panel like BagPanel
    /// <summary>
    /// Both flags start true, so the first Open or Close does not treat a transition as still
    /// running.
    /// </summary>
    private bool _isOpenFinished = true;
    private bool _isCloseFinished = true;

    public bool PlayForward { get { return true; } }
    public bool PlayBackward { get { return false; } }

    private Transform _cachedTransform;
    private bool _isOpened;
    public bool IsOpened { get { return _isOpened; } }

    /// <summary>
    /// Returns false only when the panel has a parent that is inactive in the hierarchy, so a root
    /// panel can always open. The transform is cached on first use.
    /// </summary>
    public bool IsValidToOpen
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            Transform parent = _cachedTransform.parent;
            if (parent != null && !parent.gameObject.activeInHierarchy)
            {
                return false;
            }
            return true;
        }
    }

    //we only have one panel for specical panelType within a client;
    //otherwise we will subject to two instances problem of pre and post panel
    //mostly NGUI updates components of materials, textures et al, the code or designer would
    //update wrong instance
    public PanelType PanelType { get { return panelType; } }

    public PanelGroup PanelGroup { get { return panelGroup; } }
    private UIPanel _panel;
    public UIPanel Panel { get { return _panel; } }

    private OpenClosePanel _prePanel;
    public OpenClosePanel PrePanel { get { return _prePanel; } }

    public bool IsOptimize
    {
        get { return isOptimize && _panel != null; }
    }

    public event Callback<object> OnOpenStartEvent;
    public event Callback OnOpenFinishedEvent;
    public event Callback OnCloseStartEvent;
    public event Callback OnCloseFinishedEvent;

    #region MonoBehaviour

    void Awake()
    {
        if (panelType != PanelType.None)
        {
            Singleton<UIManager>.Instance.RegisterPanel(panelType, this);
        }
        _panel = GetComponent<UIPanel>();
        if (autoBindTweenFinished)
        {
            if (openTween != null)
            {
                EventDelegate.Add(openTween.onFinished, OnOpenFinished);
            }
            if (closeTween != null)
            {
                EventDelegate.Add(closeTween.onFinished, OnCloseFinished);
            }
        }
        // Init runs once, either here in Awake or in Start, depending on isInitCloseOnAwake.
        if (isInitCloseOnAwake)
        {
            Init();
        }
    }

    void Start()
    {
        // If other code already opened the panel before Start, the initial state is left alone.
        if (_isOpened)
        {
            return;
        }
        if (!isInitCloseOnAwake)
        {
            Init();
        }
    }

    void Init()
    {
        //open or close
        if (isInitialOpened)
        {
            Open(true);
        }
        else
        {
            // The closed start state is applied directly, with no close events and no UIManager
            // notifications.
            CloseImpl();
        }
    }

    void OnDestroy()
    {
        if (panelType != PanelType.None)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if (uiMgr != null)
            {
                uiMgr.UnregisterPanel(panelType, this);
            }            
        }
    }

    void OnDisable()
    {
        if (!Singleton<UIManager>.ApplicationIsQuit)
        {
            // Deactivating the panel, directly or through a parent, closes it instantly and fires
            // all close events. When CloseImpl itself deactivates the object, _isOpened is already
            // false and this call returns at once.
            Close(true);
        }
    }
    #endregion

    #region Global

    public void OpenPanel()
    {
        Open();
    }

    public void Open(bool noTween = false, object param = null, OpenClosePanel prePanel = null)
    {
        if (!IsValidToOpen)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to open panel {0}, make sure panel's parent is active in hierarchy!", name));
            }
            return;
        }

        if (_isOpened)
        {
            return;
        }
        // This is set before any event fires, so a handler that calls Open again returns early.
        _isOpened = true;

        if (!_isCloseFinished)
        {
            if (closeTween != null)
            {
                // Any later OnCloseFinished call for the interrupted close returns early, because
                // _isOpened is already true again; OpenImpl below shows the panel.
                closeTween.ForceStop();
            }
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Panel {0} is closing, open immediately: {1}!", panelType, noTween));
            }
        }

        _prePanel = prePanel;

        // The panel is made visible first, then the optional expiry timer is armed, then start
        // listeners run (C# event with param, inspector delegates, UIManager). Last, the tween
        // plays or completion runs at once.
        OpenImpl();
        _isOpenFinished = false;
        if (openFinishedExpireTime > 0)
        {
            // This fallback completes the open after the unscaled delay even if the tween is
            // interrupted. Whichever of the timer and the tween finish arrives first takes effect,
            // and the other hits the _isOpenFinished guard.
            Singleton<TimerEventMgr>.Instance.Add(openFinishedExpireTime, OnOpenFinished, TimeType.Unscaled);
        }
        if (OnOpenStartEvent != null)
        {
            OnOpenStartEvent(param);
        }
        EventDelegate.Execute(OpenStartEvent);
        if (panelType != PanelType.None)
        {
            Singleton<UIManager>.Instance.OnPanelStartOpen(this);
        }
        if (!noTween && openTween != null)
        {
            openTween.Play(openForward);
        }
        else
        {
            OnOpenFinished();
        }
    }

    /// <summary>
    /// This completion handler is shared by the tween, the expiry timer and the no-tween path. The
    /// two guards make it run at most once per open and never after the panel has been closed.
    /// </summary>
    void OnOpenFinished()
    {
        if(!_isOpened)
        {
            return;
        }

        if(_isOpenFinished)
        {
            return;
        }
        _isOpenFinished = true;

        if (OnOpenFinishedEvent != null)
        {
            OnOpenFinishedEvent();
        }
        EventDelegate.Execute(OpenFinishedEvent);
        if (panelType != PanelType.None)
        {
            Singleton<UIManager>.Instance.OnPanelFinishOpen(this);
        }
    }

    public void ClosePanel()
    {
        Close();
    }

    public void Close(bool noTween = false)
    {
        if (!_isOpened)
        {
            return;
        }
        _isOpened = false;

        // Closing mid-open stops the open tween. Open-finished listeners never fire for that open,
        // because OnOpenFinished then sees _isOpened false.
        if (!_isOpenFinished)
        {
            if (openTween != null)
            {
                openTween.ForceStop();
            }
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Panel {0} is opening, close immediately: {1}!", panelType, noTween));
            }
        }
        _isCloseFinished = false;
        if(closeFinishedExpireTime > 0)
        {
            Singleton<TimerEventMgr>.Instance.Add(closeFinishedExpireTime, OnCloseFinished, TimeType.Unscaled);
        }
        if (OnCloseStartEvent != null)
        {
            OnCloseStartEvent();
        }
        EventDelegate.Execute(CloseStartEvent);
        if (panelType != PanelType.None)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if (uiMgr != null)
            {
                uiMgr.OnPanelStartClose(this);
            }
        }
        // The panel stays visible through the close tween and is hidden only in OnCloseFinished.
        if (!noTween && closeTween != null)
        {
            closeTween.Play(closeForward);
        }
        else
        {
            OnCloseFinished();
        }
    }

    /// <summary>
    /// The guards mirror OnOpenFinished. CloseImpl runs before the finish listeners, so they see
    /// the panel already hidden.
    /// </summary>
    public void OnCloseFinished()
    {
        if (_isOpened)
        {
            return;
        }

        if(_isCloseFinished)
        {
            return;
        }
        _isCloseFinished = true;

        CloseImpl();
        if (OnCloseFinishedEvent != null)
        {
            OnCloseFinishedEvent();
        }
        EventDelegate.Execute(CloseFinishedEvent);
        if (panelType != PanelType.None)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if (uiMgr != null)
            {
                uiMgr.OnPanelFinishClose(this);
            }
        }
    }
    #endregion

    #region Helper
    /// <summary>
    /// With isOptimize the panel is hidden by alpha while the GameObject stays active, so OnDisable
    /// is not triggered; otherwise the GameObject is toggled. This reads the isOptimize field, not
    /// IsOptimize, so it relies on a UIPanel on the same GameObject when the flag is on.
    /// </summary>
    void OpenImpl()
    {
        if(isOptimize)
        {
            _panel.alpha = 1;
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    void CloseImpl()
    {
        if (isOptimize)
        {
            _panel.alpha = 0;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    #endregion
}
