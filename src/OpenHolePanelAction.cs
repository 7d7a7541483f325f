/*
 * Shows a guide overlay with a hole over a widget of another panel. Open looks up ForceGuidePanel
 * and the target panel's show and hit widgets by name through SpecTransformList. It then
 * subscribes to the overlay's click or press and, after delay unscaled seconds, opens the overlay
 * with its mask centred on the show widget. Clicks or presses in the hole are relayed to the hit
 * widget by SendMessage. Disabling unsubscribes; if the delay was still pending, it is canceled
 * and replayed on the next OnEnable.
 */
using UnityEngine;

public class OpenHolePanelAction : MonoBehaviour
{
    public PanelType targetPanel;
    public string showTargetWidget;
    public Vector2 hollowPosition;
    /// <summary>
    /// Passed unchanged to RefreshMaskPanel along with the other mask and arrow settings.
    /// </summary>
    public float hollowRange = -1;

    public ArrowDirection arrowDir;
    public Vector2 arrowPosition;
    public int arrowContextId = -1;

    public float delay;
    public bool isShowMask;
    public bool isEnableMask = true;

    public string hitTargetWidget;
    public HoleTriggerType holeTriggerType;

    ForceGuidePanel _holePanel;
    Transform _showTargetTransform;
    Transform _hitTargetTransform;

    TimerEvent _timerEvent;

    /// <summary>
    /// True while this object is subscribed to one of the overlay's hit-area events.
    /// </summary>
    bool _isRegistEvent;
    /// <summary>
    /// Set when OnDisable cancels a pending open, so OnEnable calls Open again.
    /// </summary>
    bool _isOpenPending;

    void OnEnable()
    {
        if (_isOpenPending)
        {
            _isOpenPending = false;
            Open();
        }
    }

    void Awake()
    {
        // Only logs a warning; Open still runs and fails later on the panel lookup.
        if(targetPanel == PanelType.NONE)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("OpenHolePanelAction Target Panel is None");
            }
            return ;
        }
    }

    void Destroy()
    {
        if (_holePanel != null && _isRegistEvent)
        {
            if (holeTriggerType == HoleTriggerType.Click)
            {
                _holePanel.OnHitAreaClickEvent -= OnTargetAreaClick;
            }
            else if (holeTriggerType == HoleTriggerType.Press)
            {
                _holePanel.OnHitAreaPressEvent -= OnTargetAreaPress;
            }
        }
    }

    void OnDisable()
    {
        if (_isRegistEvent && _holePanel != null)
        {
            if (holeTriggerType == HoleTriggerType.Click)
            {
                _holePanel.OnHitAreaClickEvent -= OnTargetAreaClick;
            }
            else if (holeTriggerType == HoleTriggerType.Press)
            {
                _holePanel.OnHitAreaPressEvent -= OnTargetAreaPress;
            }
        }
        // Cleared even without a panel, so OnDisable never leaves the flag set.
        _isRegistEvent = false;
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
            // Only a not-yet-fired open is remembered; an already opened overlay is not reopened.
            _isOpenPending = true;
        }
    }

    public void Open()
    {
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.ForceGuidePanel);
        if (panel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("cann't find hole panel");
            }
            return;
        }

        _holePanel = panel.GetComponent<ForceGuidePanel>();
        if (_holePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't Find ForceGuidePanel Script");
            }
            return;
        }


        OpenClosePanel targetPanel = Singleton<UIManager>.Instance.GetPanel(this.targetPanel);
        if (targetPanel == null)
        {
            // A missing target panel aborts silently, leaving any earlier subscription in place.
            return;
        }
        SpecTransformList specTransList = targetPanel.GetComponent<SpecTransformList>();
        if (specTransList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't Find SpecTransformList Script");
            }
            return;
        }
        
        _showTargetTransform = specTransList.GetTransform(showTargetWidget);
        if (_showTargetTransform == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("show targetTransform Is Null");
            }
            return;
        }

        _hitTargetTransform = specTransList.GetTransform(hitTargetWidget);
        if (_hitTargetTransform == null)
        {
            // A missing hit widget aborts silently after _showTargetTransform has already been
            // updated.
            return;
        }

        // Replaces any pending open so only one delayed open is ever scheduled.
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }

        if (holeTriggerType == HoleTriggerType.Click)
        {
            // Removing before adding keeps repeated Open calls from subscribing twice.
            _holePanel.OnHitAreaClickEvent -= OnTargetAreaClick;
            _holePanel.OnHitAreaClickEvent += OnTargetAreaClick;
        }
        else if (holeTriggerType == HoleTriggerType.Press)
        {
            _holePanel.OnHitAreaPressEvent -= OnTargetAreaPress;
            _holePanel.OnHitAreaPressEvent += OnTargetAreaPress;
        }
        _isRegistEvent = true;

        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(delay, OpenPanel, TimeType.Unscaled);
    }

    /// <summary>
    /// Closes only the overlay; the hit-area subscription stays until this object is disabled.
    /// </summary>
    public void Close()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.ForceGuidePanel, false);
    }

    void OpenPanel()
    {
        // Cleared first so a later OnDisable does not treat the open as still pending.
        _timerEvent = null;

        Singleton<UIManager>.Instance.OpenPanel(PanelType.ForceGuidePanel, false);
        _holePanel.RefreshMaskPanel(_showTargetTransform.position, hollowPosition, hollowRange,
            arrowDir, arrowPosition, arrowContextId, isShowMask, isEnableMask);
    }

    void OnTargetAreaClick()
    {
        if (_hitTargetTransform == null)
        {
            return;
        }

        Transform trans = _hitTargetTransform;
        // Messages are sent only while the hit widget is active, and a widget without a handler is
        // not an error.
        if (NGUITools.GetActive(trans.gameObject))
        {
            trans.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTargetAreaPress(bool isPress)
    {
        if (_hitTargetTransform == null)
        {
            return;
        }

        Transform trans = _hitTargetTransform;
        if (NGUITools.GetActive(trans.gameObject))
        {
            trans.SendMessage("OnPress", isPress, SendMessageOptions.DontRequireReceiver);
        }
    }
}
