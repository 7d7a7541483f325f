/*
 * Points a guide arrow at a named transform inside a target panel during a task step. OnEnable
 * resolves the target panel, its SpecTransformList entry and the GuideArrowPanel through
 * UIManager. It then places the arrow and starts a TimerEventMgr timer that keeps calling
 * UpdateArrowPosition. Unless NotMustMaxDepth is set, it also listens to panel open and close
 * events, so the arrow panel is shown only while the target panel is the top opened panel.
 * OnDisable closes the arrow panel, cancels the timer, detaches those handlers and drops the
 * cached references.
 */
using UnityEngine;

public class ArrowAction : TaskAction
{
	private PanelType _targetPanel;
	private string _targetName;
	/// <summary>
	/// None makes OnEnable stop before any panel lookup.
	/// </summary>
	private ArrowContentType _arrowContentType = ArrowContentType.None;
	private int _contentText;
	/// <summary>
	/// When true, the arrow panel is opened once and stays open whichever panel is on top. When
	/// false, panel open and close events decide whether it is visible.
	/// </summary>
	private bool _notMustMaxDepth;
	/// <summary>
	/// The effect and text offsets are packed into two Vector2 values on every SetGuildArrow call.
	/// </summary>
	private float _xeffect;
	private float _yeffect;
	private float _xtext;
	private float _ytext;
	private ArrowDirection _arrowDir;
	
	private TimerEvent _timerEvent;
	
	private GuideArrowPanel _arrowPanel;
	
	private Transform _targetTransform;

	public ArrowAction(){}

	public ArrowAction(PanelType targetPanel, string targetName, float xeffect, float yeffect, float xtext, float ytext, ArrowDirection arrowDir,
	                   ArrowContentType arrowContentType, int contentText = 0, bool notMustMaxDepth = false)
	{
		_targetPanel = targetPanel;
		_targetName = targetName;
		_arrowContentType = arrowContentType;
		_contentText = contentText;
		_notMustMaxDepth = notMustMaxDepth;
		_xeffect = xeffect;
		_yeffect = yeffect;
		_xtext = xtext;
		_ytext = ytext;
		_arrowDir = arrowDir;
	}

	public bool NotMustMaxDepth
	{
		get { return _notMustMaxDepth; }
		set { _notMustMaxDepth = value; }
	}

	public int ContentText
	{
		get { return _contentText; }
		set { _contentText = value; }
	}

	public ArrowContentType ArrowContentType
	{
		get { return _arrowContentType; }
		set { _arrowContentType = value; }
	}

	public PanelType TargetPanel
	{
		get { return _targetPanel; }
		set { _targetPanel = value; }
	}

	public string TargetName
	{
		get { return _targetName; }
		set { _targetName = value; }
	}

	public float Xeffect
	{
		get { return _xeffect; }
		set { _xeffect = value; }
	}

	public float Xtext
	{
		get { return _xtext; }
		set { _xtext = value; }
	}

	public float Ytext
	{
		get { return _ytext; }
		set { _ytext = value; }
	}

	public float Yeffect
	{
		get { return _yeffect; }
		set { _yeffect = value; }
	}

	public ArrowDirection ArrowDir
	{
		get { return _arrowDir; }
		set { _arrowDir = value; }
	}
	
	
	protected override void  OnEnable ()
	{
		// Success is set first, so every early return below still leaves the step finished.
		IsSuccess = true;

		if (_arrowContentType == ArrowContentType.None)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ArrowAction's contentType is missing");
			}
			return;
		}
		
		UIManager uiManager = UIManager.Instance;

		OpenClosePanel panel = uiManager.GetPanel(_targetPanel);

		if (panel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Target panel {0} is not find", _targetPanel));
			}
			return;
		}

		if (!panel.IsOpened)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Target panel {0} is closed", _targetPanel));
			}
			return;
		}

		var GetDatas = panel.GetComponent<SpecTransformList>();
		if (GetDatas == null)
		{
			return;
		}
		_targetTransform = GetDatas.GetTransform(_targetName);

		if (_targetTransform == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(_targetName + " transform is not find");
			}
			return;
		}

		OpenClosePanel arrowPanel = uiManager.GetPanel(PanelType.GuideArrowPanel);

		if (arrowPanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Guild arrow panel is not find");
			}
			return;
		}

		_arrowPanel = arrowPanel.GetComponent<GuideArrowPanel>();

		if (_arrowPanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Invalid guild arrow panel");
			}
			return;
		}

		// Positions the arrow once right away; the timer added below repeats this afterwards.
		UpdateArrowPosition();

		if (!_notMustMaxDepth)
		{
			uiManager.OnPanelFinishOpenEvent += OnOpenPanelFinsh;
			uiManager.OnPanelFinishCloseEvent += OnClosePanelFinsh;
			
			// Called once by hand for the target panel, so visibility is decided now rather than
			// at the next panel event.
			OnOpenPanelFinsh(_targetPanel);
		}
		else
		{
			uiManager.OpenPanel(PanelType.GuideArrowPanel);
		}

		_timerEvent = TimerEventMgr.Instance.Add(0, UpdateArrowPosition, 0, 0.1f, TimeType.Unscaled);
	}

	protected override void  OnDisable ()
	{
		UIManager uiManager = UIManager.Instance;
		
		uiManager.ClosePanel(PanelType.GuideArrowPanel);

		// The timer handle is non-null only when OnEnable ran to the end, so the panel handlers
		// are detached only in that case.
		if (_timerEvent != null)
		{
			_timerEvent.Cancel();
			_timerEvent = null;

			if (!_notMustMaxDepth)
			{
				uiManager.OnPanelFinishOpenEvent -= OnOpenPanelFinsh;
				uiManager.OnPanelFinishCloseEvent -= OnClosePanelFinsh;
			}
		}

		_arrowPanel = null;
		_targetTransform = null;
	}

	/// <summary>
	/// Ignores events about GuideArrowPanel itself, because this handler opens and closes that
	/// panel and would otherwise react to its own changes. The arrow shows only while the target
	/// panel is on top: opening another panel over it hides the arrow until that panel closes.
	/// </summary>
	void OnOpenPanelFinsh(PanelType panelType)
	{
		if(panelType == PanelType.GuideArrowPanel)
		{
			return;
		}

		UIManager uiManager = UIManager.Instance;

		if (uiManager.GetTopOpenedPanel() != _targetPanel)
		{
			uiManager.ClosePanel(PanelType.GuideArrowPanel);
		}
		else
		{
			uiManager.OpenPanel(PanelType.GuideArrowPanel);
		}
	}

	/// <summary>
	/// Applies the same rule as OnOpenPanelFinsh after a close, so closing a covering panel brings
	/// the arrow back.
	/// </summary>
	void OnClosePanelFinsh(PanelType panelType)
	{
		if(panelType == PanelType.GuideArrowPanel)
		{
			return;
		}

		UIManager uiManager = UIManager.Instance;
		
		if (uiManager.GetTopOpenedPanel() != _targetPanel)
		{
			uiManager.ClosePanel(PanelType.GuideArrowPanel);
		}
		else
		{
			uiManager.OpenPanel(PanelType.GuideArrowPanel);
		}
	}
	
	void UpdateArrowPosition()
	{
		// Guards timer ticks that arrive after OnDisable has cleared the target.
		if (_targetTransform == null)
		{
			return;
		}
		
		_arrowPanel.SetGuildArrow(_targetTransform, new Vector2(_xeffect, _yeffect), new Vector2(_xtext, _ytext), _arrowDir, 
			_arrowContentType, _contentText);
	}

}
