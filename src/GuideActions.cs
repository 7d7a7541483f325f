/*
 * Guide steps that plug into the task system as TaskAction subclasses: the owning Task enables
 * each one, it shows a guide panel through the UI manager, and it reports completion by setting
 * IsSuccess, which the base class passes on to the owner. The block step succeeds as soon as its
 * panel is open. The mask step finds a target transform, either a named widget on a UI panel or an
 * NPC in the main scene, keeps the ForceGuidePanel updated with its position through a timer, and
 * succeeds when the panel reports a click on the hit area. The tips step succeeds when its panel
 * raises its finish event, and each OnDisable undoes what its OnEnable set up.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;


/// <summary>
/// Opens the GuideBlock panel while enabled and counts as done at once, so it never holds up the
/// owning task's action check; the panel stays open until the action is disabled.
/// </summary>
public class UIBlockAction : TaskAction
{
    private const PanelType MASK_PANEL = PanelType.GuideBlock;

    /// <summary>
    /// Guards OnDisable so the panel is closed only after this action has opened it.
    /// </summary>
    bool _isEnabled;

    public UIBlockAction()
    {
    }

    protected override void OnEnable()
    {
        _isEnabled = true;
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GuideBlock, false);
        // The base Enable marks the action enabled before calling OnEnable, so this setter is not
        // ignored and notifies the owner right away.
        IsSuccess = true;
    }

    protected override void OnDisable()
    {
        if (!_isEnabled)
            return;

        _isEnabled = false;
        Singleton<UIManager>.Instance.ClosePanel(PanelType.GuideBlock, false);
    }
}


/// <summary>
/// Plain float pair used by UIMaskAction's public properties; the accessors convert it to and from
/// the Vector2 fields.
/// </summary>
public struct PositionXY
{
    public float x;
    public float y;

    public PositionXY(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}


/// <summary>
/// Points the forced-guide panel at one target and succeeds when the player clicks the highlighted
/// area; every failed lookup in OnEnable also counts as success, so a missing target skips the step
/// instead of blocking the task.
/// </summary>
public class UIMaskAction : TaskAction
{
    private const PanelType MASK_PANEL = PanelType.ForceGuidePanel;

    /// <summary>
    /// Not PanelType.Invalid means the target is the _targetWidget transform on this panel; Invalid
    /// means the target is the NPC found for _mainSceneType.
    /// </summary>
    PanelType _targetPanel;
    string _targetWidget;
    SystemType _mainSceneType;
    /// <summary>
    /// A nonzero value forces the main city drag to this position before the NPC lookup; 0 skips
    /// the drag.
    /// </summary>
    float _mainSceneX;
    Vector2 _hollowPosition;
    /// <summary>
    /// _hollowRange and _arrowContextId default to -1 and are passed to the panel unchanged.
    /// </summary>
    private float _hollowRange = -1;
    ArrowDirection _arrowDir;
    Vector2 _arrowPosition;
    private int _arrowContextId = -1;

    ForceGuidePanel _holePanel;
    Camera _mainCamera;
    Transform _targetTransform;
    NpcBinder _npcBinder;
    bool _isShowMask;
    TimerEvent _timerEvent;
    bool _isProcessed;

    public bool IsShowMask { get { return _isShowMask; } set { _isShowMask = value; } }
    public SystemType MainSceneType { get { return _mainSceneType; } set { _mainSceneType = value; } }
    public float MainSceneX { get { return _mainSceneX; } set { _mainSceneX = value; } }
    public string TargetWidget { get { return _targetWidget; } set { _targetWidget = value; } }
    public int ArrowContextId { get { return _arrowContextId; } set { _arrowContextId = value; } }
    public PositionXY ArrowPosition { get { return new PositionXY(_arrowPosition.x, _arrowPosition.y); } set { _arrowPosition = new Vector2(value.x, value.y); } }
    public ArrowDirection ArrowDir { get { return _arrowDir; } set { _arrowDir = value; } }
    public PanelType TargetPanel { get { return _targetPanel; } set { _targetPanel = value; } }
    public PositionXY HollowPosition { get { return new PositionXY(_hollowPosition.x, _hollowPosition.y); } set { _hollowPosition = new Vector2(value.x, value.y); } }
    public float HollowRange { get { return _hollowRange; } set { _hollowRange = value; } }

    public UIMaskAction()
    {
    }

    public UIMaskAction(PanelType targetPanel, string targetWidget, SystemType mainSceneType, float mainSceneX, PositionXY hollowPosition, float hollowRange, ArrowDirection arrowDir, PositionXY arrowPosition, int arrowContextId, bool isShowMask = true)
    {
        _targetPanel = targetPanel;
        _targetWidget = targetWidget;
        _mainSceneType = mainSceneType;
        _mainSceneX = mainSceneX;
        _hollowPosition = new Vector2(hollowPosition.x, hollowPosition.y);
        _hollowRange = hollowRange;
        _arrowDir = arrowDir;
        _arrowPosition = new Vector2(arrowPosition.x, arrowPosition.y);
        _arrowContextId = arrowContextId;
        _isShowMask = isShowMask;
    }

    protected override void OnEnable()
    {
        OpenClosePanel panel =  Singleton<UIManager>.Instance.GetPanel(PanelType.ForceGuidePanel);
        if (panel == null)
        {
            IsSuccess = true;
            return;
        }

        _holePanel = panel.GetComponent<ForceGuidePanel>();
        if( _holePanel == null )
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Can't Find ForceGuidePanel Script");
            IsSuccess = true;
            return;
        }

        if (_targetPanel != PanelType.Invalid)
        {
            OpenClosePanel targetPanel = Singleton<UIManager>.Instance.GetPanel(_targetPanel);
            if (targetPanel == null)
            {
                IsSuccess = true;
                return;
            }
            SpecTransformList bindList = targetPanel.GetComponent<SpecTransformList>();
            if( bindList == null )
            {
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarning("Can't Find SpecTransformList Script");
                IsSuccess = true;
                return;
            }
            _targetTransform = bindList.GetTransform(_targetWidget);
            if (_targetTransform == null)
            {
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarning("TargetTransform Is Null");
                IsSuccess = true;
                return;
            }
        }
        else
        {
            if (_mainSceneX != 0)
            {
                // The main scene is found by its instance name; if it is absent the drag is
                // skipped but the NPC lookup still runs.
                GameObject go = GameObject.Find("MainScene(Clone)");
                if (go != null)
                {
                    MainCityDrag cityDrag = go.GetComponentInChildren<MainCityDrag>();
                    cityDrag.ForceDrag(_mainSceneX);
                }
            }
            _npcBinder = SceneSingleton<MainSceneManager>.Instance.FindNpc(_mainSceneType);
            if (_npcBinder == null)
            {
                IsSuccess = true;
                return;
            }
            _targetTransform = _npcBinder.transform;
        }


        // The panel opens only after a target was found, so the early-success paths above leave no
        // panel open and _isProcessed false.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ForceGuidePanel, false);

        _mainCamera = Camera.main;
        _holePanel.OnHitAreaClickEvent += OnTargetAreaClick;

        // The timer keeps the mask in step with a moving target; the direct call draws it once
        // without waiting for the timer to fire.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, UpdateMask, 0, 0.02f, TimeType.Unscaled);
        UpdateMask();
        // Lets OnDisable skip cleanup when OnEnable returned early.
        _isProcessed = true;
    }
   

    /// <summary>
    /// _timerEvent is nulled after cancelling, so a second call does not cancel the timer again.
    /// </summary>
    void UnRegistEvent()
    {
        _holePanel.OnHitAreaClickEvent -= OnTargetAreaClick;
        TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;
        if (_timerEvent != null && mgr != null)
        {
            mgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    protected override void OnDisable()
    {
        if (!_isProcessed)
            return;
        _isProcessed = false;

        Singleton<UIManager>.Instance.ClosePanel(PanelType.ForceGuidePanel, false);
        UnRegistEvent();

        _holePanel = null;
        _targetTransform = null;
        _npcBinder = null;
    }

    /// <summary>
    /// Widget targets pass their world position straight to RefreshMaskPanel; NPC targets are first
    /// projected to screen space with the main camera and use RefreshMaskPanelV2.
    /// </summary>
    void UpdateMask()
    {
        if (_targetTransform == null)
            return;
        if (_targetPanel != PanelType.Invalid)
        {
                _holePanel.RefreshMaskPanel(_targetTransform.position, _hollowPosition, _hollowRange, _arrowDir, _arrowPosition, _arrowContextId, _isShowMask);
        }
        else
        {

            Vector3 screenPos = _mainCamera.WorldToScreenPoint(_targetTransform.position);
            _holePanel.RefreshMaskPanelV2(screenPos, _hollowPosition, _hollowRange, _arrowDir, _arrowPosition, _arrowContextId, _isShowMask);
        }

    }

    public void OnTargetAreaClick()
    {
        if (_targetTransform == null)
            return;
        // Copied to a local first because setting IsSuccess can finish the owner task, which
        // disables this action and clears _targetTransform before the message below is sent.
        Transform target = this._targetTransform;
        IsSuccess = true;
        // DontRequireReceiver lets targets without an OnClick handler pass without an error, and
        // an inactive target still leaves the step marked as successful.
        if( NGUITools.GetActive(target.gameObject) )
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

}

/// <summary>
/// Shows the WakeTipsPanel with the given sprite names and succeeds when the panel raises
/// OnWakeTipFinish.
/// </summary>
public class WakeTipsAction : TaskAction
{
	private string[] _spriteNames;
	WakeTipsPanel _wakeTipsPanel;

    public WakeTipsAction()
    {
    }

	public WakeTipsAction(string[] spriteNames)
	{
		_spriteNames = spriteNames;
	}

	public string[] SpriteNames {get { return _spriteNames;} set {_spriteNames = value;}}

    protected override void OnEnable()
    {
        // The finish handler is hooked only if the panel opened and its WakeTipsPanel component
        // was found; otherwise IsSuccess stays false.
        if (Singleton<UIManager>.Instance.OpenPanel(PanelType.WakeTipsPanel, false, _spriteNames))
        {
            OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.WakeTipsPanel);
            if (panel != null)
            {
                _wakeTipsPanel = panel.GetComponent<WakeTipsPanel>();
                if (_wakeTipsPanel != null)
                {
                    _wakeTipsPanel.OnWakeTipFinish += WakeTipFinish;
                }
            }
        }
    }

	private void WakeTipFinish()
	{
		IsSuccess = true;
	}

	/// <summary>
	/// Only unhooks the handler; the panel itself is not closed here.
	/// </summary>
	protected override void OnDisable()
    {
		if (_wakeTipsPanel != null) {
			_wakeTipsPanel.OnWakeTipFinish -= WakeTipFinish;
			_wakeTipsPanel = null;
        }
    }
}
