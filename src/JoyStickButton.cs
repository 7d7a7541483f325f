/*
 * Turns presses on a widget into left or right run and dash events. NGUI sends OnPress, and the
 * side of the widget's centre under the touch picks the direction. Holding longer than
 * minPressDelay starts a run, and Update keeps checking the touch, so sliding across the centre
 * restarts the run in the new direction. On release a run is stopped. A second release on the same
 * side within maxDoubleClickTime fires a dash, and a short tap schedules a small step that Update
 * sends after minTapRunDelay.
 */
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
public class JoyStickButton : MonoBehaviour
{
    public UIButton leftButton;
    public UIButton rightButton;

    private UIWidget _widget;
    private Vector3[] _localCorner;
    private Vector3 _localCenter;
    /// <summary>
    /// x and y are the left and right bounds of the extended range, in local space.
    /// </summary>
    private Vector2 _extraExtend;
    private Transform _cachedTransform;

    public float minPressDelay = 0.07f;
    public float maxDoubleClickTime = 0.5f;
    public float extraExtendPct = 1f;
    public float minTapRunDelay = 0.07f;
    public float maxTapTime = 0.15f;

    public event Callback<MoveDirection, MoveAction> RunEvent;
    public event Callback<MoveDirection> DashEvent;

    #region Temp

    private float _pressStart = 0f;
    private bool _isPressed = false;

    private MoveDirection _lastPressDirection;

    private bool _isRunning = false;
    private float _tapRunStart = 0f;

    private int _clickCount = 0;
    private float _doubleClickStart = 0f;
    private MoveDirection _lastClickDirection;
    #endregion


    void Awake()
    {
        if (leftButton == null || rightButton == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
        }

        _widget = GetComponent<UIWidget>();
        _cachedTransform = transform;
    }

    void Start()
    {
        _localCorner = _widget.localCorners;
        _localCenter = _widget.localCenter;
        // Half the width times extraExtendPct is added on each side; a widget spanning x -100 to
        // 100 with extraExtendPct 1 gives -200 to 200. Touches outside this range keep the last
        // direction.
        float delta = (_localCenter.x - _localCorner[0].x) * extraExtendPct;
        _extraExtend = new Vector2(_localCorner[0].x - delta, _localCorner[2].x + delta);
    }

    public void Reset()
    {
        _isRunning = false;
    }

    private void OnPress(bool isPress)
    {
        // A release without a matching press is ignored.
        if (_isPressed == false && isPress == false)
        {
            return;
        }

        _isPressed = isPress;
        MoveDirection dir = CalculateDirection();
        float curTime = Time.unscaledTime;
        if (_isPressed)
        {
            UpdateButtonState(dir);
            _pressStart = curTime;
            _tapRunStart = 0;
            _isRunning = false;
            // The double-click window starts at the first press of a pair and is kept for the
            // second press.
            if (_clickCount == 0)
            {
                _doubleClickStart = _pressStart;
            }
            _lastPressDirection = dir;
        }
        else
        {
            //recover button
            leftButton.SetState(UIButtonColor.State.Normal, false);
            rightButton.SetState(UIButtonColor.State.Normal, false);

            // dash 
            ++_clickCount;
            if (_clickCount == 2)
            {
                // A second release that comes too late or on the other side counts as a new first
                // click, and the window restarts at this press.
                if (curTime - _doubleClickStart > maxDoubleClickTime || dir != _lastClickDirection)
                {
                    --_clickCount;
                    _doubleClickStart = _pressStart;
                }
            }

            // With the defaults, pressing at 0.0, releasing at 0.05, pressing at 0.3 and releasing
            // at 0.35 on one side gives a second click 0.35 after the window start. That is within
            // 0.5, so Dash fires.
            if (_clickCount == 2)
            {
                ActorController controller = null;
                ActorBasicState mainPlayer = LevelManager.Instance.MainPlayer;
                if (mainPlayer == null)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("No main player in level!");
                    }
                }
                else
                {
                    controller = mainPlayer.Controller;
                }

                if (controller != null)
                {
                    // When the main player's controller forbids dashing, the second click only
                    // stops a run in progress.
                    if (controller.IsForbidDash == false)
                    {
                        Dash(dir);
                    }
                    else if (_isRunning)
                    {
                        Run(dir, MoveAction.Stop);
                    }
                }
                _clickCount = 0;
            }
            else if (_isRunning)
            {
                Run(dir, MoveAction.Stop);
            }
            else if (curTime - _pressStart < maxTapTime)
            {
                _tapRunStart = curTime;
            }
            _lastClickDirection = dir;
        }
    }

    private void UpdateButtonState(MoveDirection dir)
    {
        if (dir == MoveDirection.LEFT)
        {
            leftButton.SetState(UIButtonColor.State.Pressed, false);
            rightButton.SetState(UIButtonColor.State.Normal, false);
        }
        else
        {
            leftButton.SetState(UIButtonColor.State.Normal, false);
            rightButton.SetState(UIButtonColor.State.Pressed, false);
        }
    }

    void Update()
    {
        if (_isPressed)
        {
            Run();
        }

        // Zero means no tap is pending; after minTapRunDelay the step goes out in the last release
        // direction and the time is cleared.
        if (_tapRunStart != 0f && Time.unscaledTime - _tapRunStart > minTapRunDelay)
        {
            Run(_lastClickDirection, MoveAction.SmallStep);
            _tapRunStart = 0f;
        }
    }

    void Run()
    {
        float delta = Time.unscaledTime - _pressStart;
        // The delay only gates the first start; once running, the direction is rechecked every
        // frame.
        if (_isRunning == false && delta < minPressDelay)
        {
            return;
        }

        Vector3 localPos = _cachedTransform.InverseTransformPoint(UICamera.lastWorldPosition);

        MoveDirection dir;
        if (localPos.x < _extraExtend.x || localPos.x > _extraExtend.y)
        {
            dir = _lastPressDirection;
        }
        else
        {
            dir = localPos.x < _localCenter.x ? MoveDirection.LEFT : MoveDirection.RIGHT;
        }

        // Start is sent only when running begins or the direction changes.
        if (_isRunning == true && _lastPressDirection == dir )
        {
            return ;
        }
        
        _isRunning = true;
        UpdateButtonState(dir);
        Run(dir, MoveAction.Start);
        _lastPressDirection = dir;
    }

    private void Run(MoveDirection dir, MoveAction action)
    {
        if (RunEvent != null) RunEvent(dir, action);
    }

    private void Dash(MoveDirection dir)
    {
        if (DashEvent != null) DashEvent(dir);
    }

    private MoveDirection CalculateDirection()
    {
        Vector3 localPos = _cachedTransform.InverseTransformPoint(UICamera.lastWorldPosition);
        // Unlike Run, this uses no extended range, so any touch left of the centre is LEFT.
        return localPos.x < _localCenter.x ? MoveDirection.LEFT : MoveDirection.RIGHT;
    }


}
