/*
 * Turns player input into actor action events: direct calls, and EasyTouch gestures while in
 * Gesture mode. Every action first passes the rest flag and the _forbiddenActions bitmask, then
 * raises OnActionEvent with its action type, then its specific event for listeners to carry out.
 * Touch handling is a small state machine shared across handlers: single-finger touches drive run,
 * tap-step and double-tap dash, two fingers drive defend, and fast swipes cast skills. Tick,
 * registered with the timer manager on unscaled time while enabled, finishes delayed work the
 * handlers schedule by storing timestamps.
 */
using DG.Tweening;
using UnityEngine;

public class ActorController : MonoBehaviour
{
    #region Public properties
    /// <summary>
    /// Time thresholds below are compared against Time.unscaledTime differences, so they are in
    /// seconds and ignore time scale.
    /// </summary>
    public float minTouchDelay = 0.07f;
    public float maxTouchDelay = 0.2f;

    public float minTapRunDelay = 0.05f;
    public float maxTapTime = 0.2f;

    /// <summary>
    /// Used as a world x offset for stop and dash targets.
    /// </summary>
    public float minRunDelta = 0.2f;
    public float tapRunDelta = 0.2f;

    public float preDefendDelay = 0;
    public float postDefendTouchDownDelay = 0.2f;

    public float maxDoubleTapTime = 0.5f;
    /// <summary>
    /// Compared in the same space as gesture.position, checked squared against
    /// _maxSqrDoubleTapDistance.
    /// </summary>
    public float maxDoubleTapDistance = 100f;

    public float maxHorizontalSwipeAngle = 45f;
    public float minSwipeLength = 100f;
    public float maxSwipeTime = 1f;

    public event Callback<Vector3, Vector3> OnDashEvent;
    public event Callback<bool, Orientation> OnDefendEvent;
    public event Callback OnCancelDefendEvent;
    public event Callback<Vector3, Vector3> OnRunEvent;

    public event Callback<int, ActorEffectUpdateMode, string, int> OnActorEffectUpdateEvent;

    public event Callback<bool, Orientation> OnAttackEvent;
    public event Callback<int, Orientation> OnCastSkillEvent;

    public event Callback<PlayerActionType> OnActionEvent;

    /// <summary>
    /// X distance for a run with no explicit end, far beyond a short step.
    /// </summary>
    public const float DEFAULT_RUN_DISTANCE = 1000f;

    private MoveDirection _moveDirection = MoveDirection.Right;

    public Transform CachedTransform
    {
        get { return _cachedTransform; }
    }

    public MoveDirection CurMoveDirection
    {
        get { return _moveDirection; }
    }
    #endregion

    #region Private fields
    private Transform _cachedTransform;

    private float _touchStart;
    /// <summary>
    /// When false, single-finger touch-down and touch-up are ignored. Two-finger input and skill
    /// swipes clear it; touch start and Tick set it again.
    /// </summary>
    private bool _isHandleTouchEvent;
    private bool _isRunnig;
    private Vector2 _tapPosition = Vector2.zero;
    /// <summary>
    /// Time a quick tap was released; nonzero means Tick should take a small step once
    /// minTapRunDelay has passed.
    /// </summary>
    private float _tapRunTime = 0;

    private float _maxSqrDoubleTapDistance;

    private float _doubleTapStart;
    private int _tapCount;

    private float _preDefendStart;
    private bool _isPreDefend;
    private bool _isDefend;
    private float _touchUp2FingerTime;

    private bool _isValidSkillSwipe;

    /// <summary>
    /// Bitmask of PlayerActionType values; a set bit blocks that action.
    /// </summary>
    private int _forbiddenActions;

    private bool _isInRest;

    private ControllMode _controllMode = ControllMode.Manual;

    private ActorAttackState _attack;

    private TimerEvent _timer;
    #endregion

    #region Public properties

    /// <summary>
    /// Touch events are subscribed only in Gesture mode. Leaving Gesture unsubscribes and entering it
    /// subscribes, so handlers are never attached twice.
    /// </summary>
    public ControllMode ControllMode
    {
        get { return _controllMode; }
        set
        {
            if (_controllMode == value)
            {
                return;
            }

            if (_controllMode == ControllMode.Gesture)
            {
                UnsubscribeEvent();
            }

            _controllMode = value;
            if (_controllMode == ControllMode.Gesture)
            {
                SubscribeEvent();
            }
        }
    }
    #endregion

    #region Public Methods

    public void Run(float target)
    {
        // Only x changes. A target equal to the current x counts as moving left.
        if ((_forbiddenActions & (int)PlayerActionType.Run) != 0)
        {
            // 暂时禁止
            return;
        }
        Vector3 start = _cachedTransform.position;
        Vector3 targetPosition = start;
        targetPosition.x = target;

        _moveDirection = target > start.x ? MoveDirection.Right : MoveDirection.Left;

        if (OnActionEvent != null)
        {
            OnActionEvent(PlayerActionType.Run);
        }

        if (OnRunEvent != null)
        {
            OnRunEvent(start, targetPosition);
        }
    }

    public void Run(MoveDirection moveDir, MoveAction action)
    {
        // Movement requests are dropped while the actor is attacking; ForceStop bypasses this
        // check.
        if (_attack.Actor.CurState == ActorBaseState.Attack)
        {
            return;
        }

        RunImpl(moveDir, action);
    }

    public void UpdateActorEffect(int fxId, ActorEffectUpdateMode mode, string sortingLayerName = "EffectFront", int sortingOrder = 0)
    {
        if (OnActorEffectUpdateEvent != null)
        {
            OnActorEffectUpdateEvent(fxId, mode, sortingLayerName, sortingOrder);
        }
    }

    public void ForceStop(MoveDirection moveDir)
    {
        RunImpl(moveDir, MoveAction.Stop);
    }

    private void RunImpl(MoveDirection moveDir, MoveAction action)
    {
        float runDelata = 0f;
        // An action not listed leaves the delta at 0, so the run target equals the start.
        switch (action)
        {
            case MoveAction.Start:
                runDelata = DEFAULT_RUN_DISTANCE;
                break;
            case MoveAction.Stop:
                runDelata = minRunDelta;
                break;
            case MoveAction.SmallStep:
                runDelata = tapRunDelta;
                break;
        }

        RunImpl(moveDir, runDelata);
    }


    private void RunImpl(MoveDirection moveDir, float runDelta)
    {
        if ((_forbiddenActions & (int)PlayerActionType.Run) != 0)
        {
            // 暂时禁止
            return;
        }
        _moveDirection = moveDir;

        Vector3 start = _cachedTransform.position;
        Vector3 target = start;
        // Example: moving left by 0.2 from x = 3 gives a target x of 2.8.
        target.x += ((_moveDirection == MoveDirection.Right) ? 1 : -1) * runDelta;

        if (OnActionEvent != null)
        {
            OnActionEvent(PlayerActionType.Run);
        }

        if (OnRunEvent != null)
        {
            OnRunEvent(start, target);
        }
    }


    public bool IsForbidDash
    {
        get { return (_forbiddenActions & (int)PlayerActionType.Dash) != 0; }
    }

    public bool IsForbidRun
    {
        get { return (_forbiddenActions & (int)PlayerActionType.Run) != 0; }
    }

    public void Dash(MoveDirection moveDir)
    {
        if ((_forbiddenActions & (int)PlayerActionType.Dash) != 0)
        {
            // 暂时禁止
            return;
        }
        Vector3 start = _cachedTransform.position;
        Vector3 target = start;
        int signal = (moveDir == MoveDirection.Right) ? 1 : -1;
        // A dash target lies minRunDelta away in the given direction; listeners of OnDashEvent
        // decide how it is moved.
        target.x += signal * minRunDelta;

        if (OnActionEvent != null)
        {
            OnActionEvent(PlayerActionType.Dash);
        }

        if (OnDashEvent != null)
        {
            OnDashEvent(start, target);
        }
    }

    public void Attack(bool isAttack, Orientation orientation = Orientation.None)
    {
        if (_isInRest)
        {
            // 休息中不能攻击
            return;
        }

        PlayerActionType actionType = PlayerActionType.Attack;
        if ((_forbiddenActions & (int)actionType) != 0)
        {
            return;
        }

        if (OnActionEvent != null)
        {
            OnActionEvent(actionType);
        }

        if (OnAttackEvent != null)
        {
            OnAttackEvent(isAttack, orientation);
        }
    }

    public void CastSkillBySlot(int slot)
    {
        if (_isInRest)
        {
            // 休息中不能释放技能
            return;
        }

        Orientation ori = Orientation.None;
        PlayerActionType actionType = PlayerActionType.Skill;
        // Orientation stays None here. Slot 1 maps to SkillRight, 2 to SkillUp, 3 to SkillDown,
        // and any other slot is checked against the generic Skill bit.
        switch (slot)
        {
            case 1:
                actionType = PlayerActionType.SkillRight;
                break;
            case 2:
                actionType = PlayerActionType.SkillUp;
                break;
            case 3:
                actionType = PlayerActionType.SkillDown;
                break;
        }

        CastSkillImpl(slot, ori, actionType);
    }

    public void CastSkill(SkillDirection direction)
    {
        if (_isInRest || direction == SkillDirection.None)
        {
            // 休息中不能释放技能
            return;
        }
        // 找出与滑动方位相对应的技能
        int slot = 0;
        Orientation ori = Orientation.None;
        PlayerActionType actionType = PlayerActionType.SkillRight;
        switch (direction)
        {
            // Left and right swipes share slot 1 and differ only in orientation and forbidden bit.
            case SkillDirection.Left:
                slot = 1;
                ori = Orientation.Left;
                actionType = PlayerActionType.SkillLeft;
                break;
            case SkillDirection.Right:
                slot = 1;
                ori = Orientation.Right;
                actionType = PlayerActionType.SkillRight;
                break;
            case SkillDirection.Up:
                slot = 2;
                ori = Orientation.None;
                actionType = PlayerActionType.SkillUp;
                break;
            case SkillDirection.Down:
                slot = 3;
                ori = Orientation.None;
                actionType = PlayerActionType.SkillDown;
                break;
        }

        CastSkillImpl(slot, ori, actionType);
    }

    private void CastSkillImpl(int slot, Orientation orientation, PlayerActionType actionType)
    {
        if ((_forbiddenActions & (int)actionType) != 0)
        {
            // 禁用技能
            return;
        }

        int skillId = _attack.FindSkillIdBySlot(slot);
        // A skill id of 0 means the slot has no skill, and no event is raised.
        if (skillId == 0)
        {
            return;
        }

        if (OnActionEvent != null)
        {
            OnActionEvent(actionType);
        }

        if (OnCastSkillEvent != null)
        {
            OnCastSkillEvent(skillId, orientation);
        }
    }

    public void CastSkill(int id, Orientation orientation = Orientation.None)
    {
        // Casting by id checks only the generic Skill bit, not the directional ones.
        if (_isInRest || (_forbiddenActions & (int)PlayerActionType.Skill) != 0)
        {
            // 休息中不能释放技能
            return;
        }

        if (OnActionEvent != null)
        {
            OnActionEvent(PlayerActionType.Skill);
        }

        if (OnCastSkillEvent != null)
        {
            OnCastSkillEvent(id, orientation);
        }
    }

    public void Defend(bool isDefend, Orientation orientation = Orientation.None)
    {
        if (_isInRest)
        {
            // 休息中不能防御
            return;
        }

        // Turning defence on and off can be forbidden separately.
        PlayerActionType actionType = isDefend ? PlayerActionType.DefendOn : PlayerActionType.DefendOff;
        if ((_forbiddenActions & (int)actionType) != 0)
        {
            return;
        }

        if (OnActionEvent != null)
        {
            OnActionEvent(actionType);
        }

        if (OnDefendEvent != null)
        {
            OnDefendEvent(isDefend, orientation);
        }
    }

    public void CancelDefend()
    {
        if (!_attack.Actor.IsDefending)
        {
            return;
        }

        if (OnCancelDefendEvent != null)
        {
            OnCancelDefendEvent();
        }
    }

    public void SetForbidenActions(int forbiddenActions)
    {
        _forbiddenActions = forbiddenActions;
    }

    public void SetAllowedActions(int allowedActions)
    {
        // Every bit not in allowedActions becomes forbidden, including unused bits. Example:
        // allowing only Run and Attack blocks dash, skills and defence.
        _forbiddenActions = ~0 & ~allowedActions;
    }

    public void SetRestState(bool isInRest)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Set RestState: {0}", isInRest));
        }

        _isInRest = isInRest;
    }
    #endregion

    #region Unity event
    // Use this for initialization
    void Awake()
    {
        _attack = GetComponent<ActorAttackState>();

        _cachedTransform = transform;

        // Squared once here, so double-tap checks compare squared lengths without a square root.
        _maxSqrDoubleTapDistance = maxDoubleTapDistance * maxDoubleTapDistance;
    }

    void OnEnable()
    {
        // The timer runs only between enable and disable, so no delayed step or touch re-enable
        // happens while disabled.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0f, TimeType.Unscaled);
    }

    void OnDisable()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        // Disabling falls back to Manual, which drops the touch events if Gesture was active.
        ControllMode = ControllMode.Manual;
    }

    private void Tick()
    {
        // After two fingers lift, single-finger handling resumes only after
        // postDefendTouchDownDelay, so the remaining finger's events do not immediately cause a
        // run.
        if (_touchUp2FingerTime != 0 && Time.unscaledTime - _touchUp2FingerTime > postDefendTouchDownDelay)
        {
            _isHandleTouchEvent = true;
            _touchUp2FingerTime = 0;
        }
        if (_tapRunTime != 0 && Time.unscaledTime - _tapRunTime > minTapRunDelay)
        {
            // The tap's screen half picks the direction: left of the middle steps left, otherwise
            // right.
            MoveDirection moveDir = _tapPosition.x < Screen.width * 0.5f ? MoveDirection.Left : MoveDirection.Right;
            RunImpl(moveDir, tapRunDelta);
            _tapRunTime = 0;
        }
    }

    private void SubscribeEvent()
    {
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;

        EasyTouch.On_TouchStart2Fingers += OnTouchStart2Fingers;
        EasyTouch.On_TouchDown2Fingers += OnTouchDown2Fingers;
        EasyTouch.On_TouchUp2Fingers += OnTouchUp2Fingers;

        EasyTouch.On_SwipeStart += OnSwipeStart;
        EasyTouch.On_Swipe += OnSwipe;
        EasyTouch.On_SwipeEnd += OnSwipeEnd;
    }

    public void UnsubscribeEvent()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;

        EasyTouch.On_TouchStart2Fingers -= OnTouchStart2Fingers;
        EasyTouch.On_TouchDown2Fingers -= OnTouchDown2Fingers;
        EasyTouch.On_TouchUp2Fingers -= OnTouchUp2Fingers;

        EasyTouch.On_SwipeStart -= OnSwipeStart;
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
    }

    private void OnTouchStart(Gesture gesture)
    {
        //如果在预触发防御的后摇倒计时（倒计时结束便进入防御）中，双指松开，
        //之前是直接return，导致释放触碰后松开，无法触发移动
        //现改为赋值为nul，交给防御倒计时后的防御使用，不会直接被触碰初始化非正常防御状态（钉？）
        _tapRunTime = 0;
        // A new touch cancels any pending tap step, so the first tap of a double tap does not also
        // step.
        _touchUp2FingerTime = 0;
        // While defence is pending or active, the touch is not treated as a move.
        if (_isPreDefend || _isDefend)
        {
            return;
        }

        _touchStart = Time.unscaledTime;
        _isHandleTouchEvent = true;
        _isRunnig = false;

        // The double-tap window starts at the first of the two taps.
        if (_tapCount == 0)
        {
            _doubleTapStart = _touchStart;
        }
    }

    private void OnTouchDown(Gesture gesture)
    {
        if (!_isHandleTouchEvent)
        {
            return;
        }

        RunForward(gesture);
    }

    private void RunForward(Gesture gesture)
    {
        float touchDelay = Time.unscaledTime - _touchStart;
        if (!_isRunnig)
        {
            // A press must last at least minTouchDelay before running. If it is also a fast skill
            // swipe, running waits until maxTouchDelay. Example: a valid swipe held 0.1 s does not
            // run; at 0.2 s it runs.
            if (touchDelay < minTouchDelay)
            {
                return;
            }
            if (touchDelay < maxTouchDelay && _isValidSkillSwipe)
            {
                return;
            }
        }

        float pos = gesture.position.x;
        MoveDirection moveDir = pos < Screen.width * 0.5f ? MoveDirection.Left : MoveDirection.Right;
        // Already running toward the same screen half: no repeated event. Sliding to the other
        // half starts a new run the other way.
        if (_isRunnig && _moveDirection == moveDir)
        {
            return;
        }

        _isRunnig = true;

        RunImpl(moveDir, DEFAULT_RUN_DISTANCE);
    }

    private void OnTouchUp(Gesture gesture)
    {
        if (!_isHandleTouchEvent)
        {
            return;
        }

        float now = Time.unscaledTime;

        // The count is not reset after a single tap, so the next tap is judged as a possible
        // second one.
        _tapCount++;
        if (_tapCount == 2)
        {
            // A second tap that is too late or too far away is counted as a new first tap, and its
            // window starts from this touch.
            if (now - _doubleTapStart > maxDoubleTapTime ||
                Vector2.SqrMagnitude(gesture.position - _tapPosition) > _maxSqrDoubleTapDistance)
            {
                --_tapCount;
                _doubleTapStart = _touchStart;
            }
        }

        _tapPosition = gesture.position;

        if (_tapCount == 2)
        {
            MoveDirection moveDir = _tapPosition.x < Screen.width * 0.5f ? MoveDirection.Left : MoveDirection.Right;
            // A double tap dashes. If dashing is forbidden, a running actor is only stopped with a
            // short step.
            if (!IsForbidDash)
            {
                Dash(moveDir);
            }
            else if (_isRunnig)
            {
                RunImpl(moveDir, minRunDelta);
            }

            _tapCount = 0;
        }
        else if (_isRunnig)
        {
            MoveDirection moveDir = _tapPosition.x < Screen.width * 0.5f ? MoveDirection.Left : MoveDirection.Right;
            RunImpl(moveDir, minRunDelta);
        }
        else if (now - _touchStart < maxTapTime)
        {
            _tapRunTime = now;
        }
    }

    private void OnTouchStart2Fingers(Gesture gesture)
    {
        if ((_forbiddenActions & (int)PlayerActionType.DefendOn) != 0)
        {
            return;
        }

        // Two fingers take over, so single-finger move handling pauses until Tick or the next
        // touch start turns it back on.
        _isHandleTouchEvent = false;

        _isPreDefend = true;
        _preDefendStart = Time.unscaledTime;

    }

    private void OnTouchDown2Fingers(Gesture gesture)
    {
        // With the default preDefendDelay of 0, defence starts on the first two-finger down event.
        if (!_isPreDefend || Time.unscaledTime - _preDefendStart < preDefendDelay)
        {
            return;
        }

        _isPreDefend = false;
        Defend(true);
        _isDefend = true;
    }

    private void OnTouchUp2Fingers(Gesture gesture)
    {
        //（现假设是）非防御状态通过两指down开启预防御状态，
        //再通过两指up的方式时可以续上下面的代码，继续执行关闭动作，
        //之前if的范围要着更大，让该设置语句也能得到执行
        if ((_forbiddenActions & (int)PlayerActionType.DefendOff) != 0)
        {
            return;
        }

        // Recorded even when no defence is active, so Tick still re-enables single-finger handling
        // after the delay.
        _touchUp2FingerTime = Time.unscaledTime;

        if (!_isPreDefend && !_isDefend)
        {
            return;
        }
        _isPreDefend = false;
        Defend(false);
        _isDefend = false;
    }

    private void OnSwipeStart(Gesture gesture)
    {
        float length = (gesture.startPosition - gesture.position).magnitude;
        // Valid when average speed is at least minSwipeLength / maxSwipeTime and the swipe is not
        // too long in time. Example with defaults: 60 units in 0.5 s gives 120 ≥ 100, so it is
        // valid.
        _isValidSkillSwipe = (length / gesture.actionTime >= minSwipeLength / maxSwipeTime) && (gesture.actionTime <= maxSwipeTime);
    }

    private void OnSwipe(Gesture gesture)
    {
        float length = (gesture.startPosition - gesture.position).magnitude;
        _isValidSkillSwipe = (length / gesture.actionTime >= minSwipeLength / maxSwipeTime) && (gesture.actionTime <= maxSwipeTime);
    }
    private void OnSwipeEnd(Gesture gesture)
    {
        // Cleared first, so a rejected swipe no longer delays running.
        _isValidSkillSwipe = false;
        if (gesture.actionTime > maxSwipeTime ||
            gesture.swipeLength < minSwipeLength)
        {
            return;
        }

        if (_attack == null)
        {
            return;
        }

        // The releasing finger is not also handled as a tap or run.
        _isHandleTouchEvent = false;

        float swipeAngle = gesture.GetSwipeOrDragAngle();
        float angle = Mathf.Abs(swipeAngle);

        // With the default 45°: |angle| ≤ 45 is right, ≥ 135 is left, and the rest is up when
        // positive, down when negative. Example: 60° casts up, and -170° casts left.
        if (angle <= maxHorizontalSwipeAngle)
        {
            // Swipe右
            CastSkill(SkillDirection.Right);
        }
        else if (angle >= (180f - maxHorizontalSwipeAngle))
        {
            // Swipe左
            CastSkill(SkillDirection.Left);
        }
        else if (swipeAngle > maxHorizontalSwipeAngle)
        {
            // Swipe上
            CastSkill(SkillDirection.Up);
        }
        else if (swipeAngle < -maxHorizontalSwipeAngle)
        {
           CastSkill(SkillDirection.Down);
        }
    }
    #endregion
}
