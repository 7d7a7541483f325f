/*
 * Shows speech bubbles anchored to widgets of a target panel and completes when the bubble panel
 * starts to close. OnEnable resolves the target panel's SpecTransformList and the BubblePanel, and
 * maps each BubblePosition's targetWidget to a transform. It hands all three arrays to
 * UpdateTargetPosition and opens the bubble panel. A TimerEventMgr timer then keeps repeating that
 * update. OnDisable detaches the close handler, cancels the timer and clears the cached
 * references.
 */
using UnityEngine;

public class BubbleAction : TaskAction
{
	private PanelType _targetPanel;
	private OpenClosePanel _bubbleOpenClose;
	private BubblePanel _bubblePanel;
	/// <summary>
	/// Two slots, filled by index in the same order as the _bubblePosition array.
	/// </summary>
	private UnityEngine.Transform[] _targetTransformList = new UnityEngine.Transform[2];
	
	private BubbleInfo[] _bubbleInfo;
	private BubblePosition[] _bubblePosition;
	private TimerEvent _timerEvent;
	
	private PanelType _selfPanel = PanelType.BubblePanel;

	public BubbleAction()
	{}

	public BubbleAction(PanelType targetPanel, BubbleInfo[] bubbleInfo, BubblePosition[] bubblePosition)
	{
		_targetPanel = targetPanel;
		_bubbleInfo = bubbleInfo;
		_bubblePosition = bubblePosition;
	}

	public BubbleInfo[] BubbleInfo
	{
		get { return _bubbleInfo; }
		set { _bubbleInfo = value; }
	}

	public BubblePosition[] BubblePosition
	{
		get { return _bubblePosition; }
		set { _bubblePosition = value; }
	}

	public PanelType TargetPanel
	{
		get { return _targetPanel; }
		set { _targetPanel = value; }
	}
	
	
	protected override void OnEnable()
	{
		OpenClosePanel targetOpenClosePanel = UIManager.Instance.GetPanel(_targetPanel);
		_bubbleOpenClose = UIManager.Instance.GetPanel(_selfPanel);
		
		if (targetOpenClosePanel == null || _bubbleOpenClose == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("can't find BubblePanel！");
			}
			// A missing panel marks the step done, because otherwise only BubbleFinish could ever
			// set success.
			IsSuccess = true;
			return;
		}
		
		var GetDatas = targetOpenClosePanel.GetComponent<SpecTransformList>();
		if (GetDatas == null)
		{
			IsSuccess = true;
			return;
		}

		_bubblePanel = _bubbleOpenClose.GetComponent<BubblePanel>();
		if (_bubblePanel == null)
		{
			IsSuccess = true;
			return;
		}	

		for (int i = 0; i < _bubblePosition.Length; i++)
		{
			string targetWidget = _bubblePosition[i].targetWidget;

			Transform targetTransform = GetDatas.GetTransform(targetWidget);
			if (targetTransform == null)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning("Failed to find target widget: " + targetWidget);
				}
				// One unresolved widget ends the whole step, so no bubble is shown with a partial
				// target list.
				IsSuccess = true;
				return;
			}

			_targetTransformList[i] = targetTransform.transform;
		}

		_bubblePanel.UpdateTargetPosition(_targetTransformList, _bubbleInfo, _bubblePosition);

		if (UIManager.Instance.OpenPanel(_selfPanel))
		{
			// The close handler and timer are attached only after the panel has really opened;
			// otherwise the else branch finishes the step at once.
			_bubbleOpenClose.OnCloseStartEvent += BubbleFinish;
			_timerEvent = TimerEventMgr.Instance.Add(0f, UpdateBubblePosition, 0, 0.1f, TimeType.Unscaled);
		}
		else
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(_selfPanel.ToString()+"don't Opened！");
			}
			IsSuccess = true;
		}
	}

	void UpdateBubblePosition()
	{
		// Timer ticks after OnDisable find a null panel and do nothing.
		if (_bubblePanel != null)
		{
			_bubblePanel.UpdateTargetPosition(_targetTransformList, _bubbleInfo, _bubblePosition);
		}
	}
	
	void BubbleFinish()
	{
		IsSuccess = true;
	}
	
	protected override void OnDisable()
	{
		if (_bubbleOpenClose != null)
		{
			_bubbleOpenClose.OnCloseStartEvent -= BubbleFinish;
		}

		if (_timerEvent != null)
		{
			TimerEventMgr.Instance.Cancel(_timerEvent);
			_timerEvent = null;
		}

		_targetTransformList[0] = null;
		_targetTransformList[1] = null;
		_bubbleOpenClose = null;
		_bubblePanel = null;
	}
	
}
