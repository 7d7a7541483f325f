/*
 * Looks for an enemy actor between this actor and the `end` transform by sweeping a thin box and a
 * line across that span, and can also look behind the actor. It switches which of three PlayMaker
 * FSMs drives automatic attacking. OnEnable starts a timer on unscaled time that calls Tick every
 * trackInterval seconds; Tick runs UpdateTrackState and then raises InteractStateUpdateEvent.
 * UpdateTrackState, BoxCast, LineCast and UpdateTarget pass data through the shared _origin,
 * _endOrigin, _size, _distance and _raycastHit fields, so those fields must be set before any cast
 * runs. Init needs Awake to have run first, because it reads _basicState.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[RequireComponent(typeof(ActorBasicState))]
[ExecuteInEditMode]
public class ActorAIState : MonoBehaviour {
    public enum ActorBaseAttribueType {
        Hp,
        Mp,
        Sp
    }

    public enum NegativeState {
        OnHurt,
        FallDown,
        DefenceBroken,
        SpecialDebuff,
        SlowDown
    }

    public enum PositiveState {
        Invincible,
        SuperArmor
    }

    public Transform end;

    /// <summary>
    /// Height of the swept box, copied into _size.y on every update; Awake fixes the width at 0.01,
    /// so the box is a thin vertical strip.
    /// </summary>
    public float size = 1;
    /// <summary>
    /// How far the cast start is pushed from the actor's position toward `end`; the sign is taken
    /// from the side `end` is on, so the offset mirrors when the actor faces the other way.
    /// </summary>
    public float startOffsetX;
    public float lineOffsetY;
    public float trackInterval = 0.2f;

    public bool trackBackward;
    /// <summary>
    /// The backward end point lands at actorX - ratio * (endX - actorX); with a ratio of 1 it
    /// mirrors `end` around the actor.
    /// </summary>
    public float backwardTrackDistanceRatio = 1.0f;//In percentage

    public LayerMask layerMask;
    public int maxRaycastHitCount = 3;
    /// <summary>
    /// The mask actually used by the casts. Start copies it from the inspector layerMask only if
    /// Init has not already set it to the enemy layer.
    /// </summary>
    private int _layerMask;

    private Transform _cachedTransform;
    private Vector2 _origin;
    private Vector2 _endOrigin;
    private Vector2 _size;
    private float _distance;
    private bool _isInteract;
    private bool _isInteractByBoxCast;
    private bool _isInteractByLineCast;
    private ActorBasicState _target;

    /// <summary>
    /// Buffer allocated once in Awake with maxRaycastHitCount slots, so each cast reports at most
    /// that many hits; changing maxRaycastHitCount later does not resize it.
    /// </summary>
    private RaycastHit2D[] _raycastHit;
    private ActorBasicState _basicState;

    /// <summary>
    /// Slot 0 holds the basic FSM, and slots 1 and 2 are indexed by (int)ActorAIType in EnableAI
    /// and DisableAI, so the Normal and Advanced enum values must equal 1 and 2.
    /// </summary>
    private PlayMakerFSM[] _aiFsmList = new PlayMakerFSM[3];
    private ActorAIType _aiType = ActorAIType.Invalid;

    private bool _isInitialized;

    private TimerEvent _timer;

    public event Callback InteractStateUpdateEvent;
    public event Callback AITypeChangedEvent;

    public ActorAIType AIType {
        get { return _aiType; }
        // Invalid values and the current value are ignored, so SetupAI and AITypeChangedEvent run
        // only on a real change; Init clears _aiType first to force a setup.
        set {
            if (value == ActorAIType.Invalid || _aiType == value) {
                return;
            }

            _aiType = value;
            SetupAI();
            
            if (AITypeChangedEvent != null) {
                AITypeChangedEvent();
            }
        }
    }

    public ActorAIType AIType1 {
        // The enable methods rename the active FSM to "AutoAttackFSM", so the index of the first
        // enabled FSM with that name is the running AI type; with Normal active this gives 1. If
        // none is found the loop ends at 3 and that value is cast.
        get {
            int i = 0;
            for (; i < _aiFsmList.Length; i++) {
                PlayMakerFSM fsm = _aiFsmList[i];
                if (fsm != null && fsm.enabled && fsm.FsmName == "AutoAttackFSM") {
                    break;
                }
            }
            return (ActorAIType)i;
        }
    }

    public bool IsInteract {
        get { return _isInteract; }
    }

    public Transform CachedTransform {
        get { return _cachedTransform; }
    }

    public ActorBasicState Target {
        get { return _target; }
    }

    public bool TrackBackward {
        get { return trackBackward; }
        set { trackBackward = value; }
    }

    #region MonoBehaviour
    /// <summary>
    /// Runs before Init, which needs _basicState, and creates the hit buffer the casts write into.
    /// </summary>
    private void Awake() {
        _basicState = GetComponent<ActorBasicState>();

        GameObject go = gameObject;
        _aiFsmList[0] = ActionUtils.GetGameObjectFsm(go, "AutoAttackFSM");
        _aiFsmList[1] = ActionUtils.GetGameObjectFsm(go, "AutoAttackNormalFSM");
        _aiFsmList[2] = ActionUtils.GetGameObjectFsm(go, "AutoAttackAdvancedFSM");

        _cachedTransform = transform;
        _size.x = 0.01f;
        _raycastHit = new RaycastHit2D[maxRaycastHitCount];
    }

    private void Start() {
        if (!_isInitialized) {
            _layerMask = (int)layerMask;
        }
    }

    /// <summary>
    /// Unscaled time keeps tracking running while the game's time scale is 0; trackInterval is read
    /// only here, so a new value takes effect on the next enable.
    /// </summary>
    private void OnEnable() {
        _timer = TimerEventMgr.Instance.Add(0f, new Callback(Tick), 0, trackInterval, TimeType.Unscaled);
    }

    /// <summary>
    /// Clears the target and the hit buffer so that no stale transforms or actors stay referenced
    /// while the component is disabled.
    /// </summary>
    private void OnDisable() {
        if (_timer != null) {
            _timer.Cancel();
            _timer = null;
        }

        _isInteract = false;
        _target = null;

        RaycastHit2D hit = new RaycastHit2D();
        for (int i = 0; i < maxRaycastHitCount; i++) {
            _raycastHit[i] = hit;
        }
    }
    #endregion

    public void Init(ActorAIType aiType) {
        _aiType = ActorAIType.Invalid;
        AIType = aiType;

        ActorAttackState attack = _basicState.Attack;
        if (attack != null) {
            // Turns a layer index into a single-bit mask, for example layer 9 becomes 512. Setting
            // _isInitialized afterwards stops Start from overwriting this mask.
            _layerMask = 1 << _basicState.Attack.EnemyLayer;
        }

        _isInitialized = true;
    }

    private void Tick() {
        UpdateTrackState(trackBackward);

        if (InteractStateUpdateEvent != null) {
            InteractStateUpdateEvent();
        }
    }

    /// <summary>
    /// Runs the forward box cast first and falls back to the line cast when that finds nothing or
    /// finds only a downed actor. If nothing is found ahead and isTrackBackward is set, the same
    /// two casts are run toward the mirrored end point.
    /// </summary>
    public void UpdateTrackState(bool isTrackBackward) {
        _endOrigin = end.position;
        _origin = _cachedTransform.position;

        _size.y = size;

        // Example: with the actor at x 0, end at x 3 and startOffsetX 0.5, the origin becomes 0.5
        // and the distance 2.5; with end at -3, the origin becomes -0.5.
        float planeSign = Mathf.Sign(_endOrigin.x - _origin.x);
        float startOffset = startOffsetX * planeSign;
        _origin.x += startOffset;
        // Putting the origin at end's height makes both casts run horizontally.
        _origin.y = _endOrigin.y;

        _distance = Mathf.Abs(_endOrigin.x - _origin.x);

        BoxCast();

        if (!_isInteract || _target.IsFallDown) {//Downed actor has lowest priortity
            bool curInteract = _isInteract;
            ActorBasicState curTarget = _target;

            // LineCast overwrites _isInteract and _target, so the box result is saved first and
            // restored if the line finds nothing.
            LineCast();

            if (!_isInteract) {
                _isInteract = curInteract; //Recover _isInteract
                _target = curTarget; //Recover Target
            }
        }

        if (isTrackBackward && !_isInteract) { //BoxCast need setup end, origin, distance
            // Example: actor at 0, end at 3, ratio 1 gives diff 6, so the backward end is -3; a
            // ratio of 0.5 gives diff 4.5, so the backward end is -1.5.
            float diff = (_endOrigin.x - _cachedTransform.position.x) * (1 + backwardTrackDistanceRatio);
            _endOrigin.x -= diff;

            // Subtracting twice moves the start offset to the other side of the actor; the
            // backward BoxCast still reuses the forward _distance.
            _origin.x -= startOffset * 2;

            BoxCast();

            if (!_isInteract) { //LinCast need setup _origin, _endOrigin
                LineCast();
            }

            // Undoes the shift so that the fields hold forward geometry again.
            _endOrigin.x += diff;
            _origin.x += startOffset * 2;
        }
    }

    #region Editor Script
    private void OnDrawGizmosSelected() {
        // _cachedTransform is set in Awake, so nothing is drawn before then. The colours reflect
        // the most recent casts.
        if (_cachedTransform == null) {
            return;
        }

        _endOrigin = end.position;
        _origin = _cachedTransform.position;

        _size.y = size;

        float planeSign = Mathf.Sign(_endOrigin.x - _origin.x);
        float startOffset = startOffsetX * planeSign;
        _origin.x += startOffset;
        _origin.y = _endOrigin.y;

        _distance = Mathf.Abs(_endOrigin.x - _origin.x);

        DrawBox();

        if (trackBackward) { //Draw backward track shape
            float diff = (_endOrigin.x - _cachedTransform.position.x) * (1 + backwardTrackDistanceRatio);
            _endOrigin.x -= diff;
            DrawBox();
            _endOrigin.x += diff;

            _origin.x -= startOffset;
        }

        if (_isInteract) {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_target.CachedTransform.position, 0.15f);
        }
    }

    /// <summary>
    /// Outlines the box at the start and at the end and joins their corners, then draws the
    /// line-cast segment; each part turns green if its last cast found a target.
    /// </summary>
    private void DrawBox() {
        float halfWidth = _size.x / 2;
        float halfHeight = _size.y / 2;

        Vector2 v1 = new Vector2(_origin.x - halfWidth, _origin.y + halfHeight);
        Vector2 v2 = new Vector2(_origin.x + halfWidth, _origin.y + halfHeight);
        Vector2 v3 = new Vector2(_origin.x - halfWidth, _origin.y - halfHeight);
        Vector2 v4 = new Vector2(_origin.x + halfWidth, _origin.y - halfHeight);

        Vector2 v1_ = new Vector2(_endOrigin.x - halfWidth, _endOrigin.y + halfHeight);
        Vector2 v2_ = new Vector2(_endOrigin.x + halfWidth, _endOrigin.y + halfHeight);
        Vector2 v3_ = new Vector2(_endOrigin.x - halfWidth, _endOrigin.y - halfHeight);
        Vector2 v4_ = new Vector2(_endOrigin.x + halfWidth, _endOrigin.y - halfHeight);

        Gizmos.color = _isInteractByBoxCast ? Color.green : Color.blue;

        Gizmos.DrawLine(v1, v2);
        Gizmos.DrawLine(v2, v4);
        Gizmos.DrawLine(v4, v3);
        Gizmos.DrawLine(v3, v1);
        Gizmos.DrawLine(v1_, v2_);
        Gizmos.DrawLine(v2_, v4_);
        Gizmos.DrawLine(v4_, v3_);
        Gizmos.DrawLine(v3_, v1_);
        Gizmos.DrawLine(v1, v1_);
        Gizmos.DrawLine(v2, v2_);
        Gizmos.DrawLine(v3, v3_);
        Gizmos.DrawLine(v4, v4_);

        Gizmos.color = _isInteractByLineCast ? Color.green : Color.blue;

        Vector2 origin = new Vector2(_origin.x, _origin.y + lineOffsetY);
        Vector2 endOrigin = new Vector2(_endOrigin.x, _endOrigin.y + lineOffsetY);

        Gizmos.DrawLine(origin, endOrigin);
    }
    #endregion
    #region Boxcast, Linecast, update target 
    private void BoxCast() {
        // Sweeps the _size box from _origin toward _endOrigin for up to _distance units, filling
        // _raycastHit.
        int hitCount = Physics2D.BoxCastNonAlloc(_origin, _size, 0.0f, _endOrigin - _origin, _raycastHit, _distance, _layerMask);
        UpdateTarget(hitCount);

        _isInteractByBoxCast = _isInteract;
    }

    private void LineCast() {
        // The line cast ignores _distance and uses the two end points, both raised by lineOffsetY.
        Vector2 origin = new Vector2(_origin.x, _origin.y + lineOffsetY);
        Vector2 endOrigin = new Vector2(_endOrigin.x, _endOrigin.y + lineOffsetY);

        int hitCount = Physics2D.LinecastNonAlloc(origin, endOrigin, _raycastHit, _layerMask);

        UpdateTarget(hitCount);

        _isInteractByLineCast = _isInteract;
    }

    /// <summary>
    /// The first pass takes the first alive, non-invincible actor in buffer order. The increment
    /// before the break makes the second pass start at the next hit. Example: for hits [non-actor,
    /// downed A, standing B], the first pass picks A at index 1 and the second pass replaces it
    /// with B.
    /// </summary>
    private void UpdateTarget(int count) {
        _isInteract = false;
        _target = null;

        LevelManager levelMgr = LevelManager.Instance;
        ActorBasicState target = null;
        int i = 0;
        for (; i < count; i++) {  //Valid actor has high priority
            target = levelMgr.GetActorByTransform(_raycastHit[i].transform);
            if (target != null && target.IsAlive && !target.IsInvincible) {
                _isInteract = true;
                _target = target;

                i++;
                break;
            }
        }

        if (_isInteract && _target.IsFallDown) {//Downed actor has lowest priortity, find non downed actor and replace it
            for (; i < count; i++) {
                target = levelMgr.GetActorByTransform(_raycastHit[i].transform);
                if (target != null && target.IsAlive && !target.IsInvincible && !target.IsFallDown) {
                    _target = target;
                    break;
                }
            }
        }
    }
    #endregion

    #region Attribute/State Checking
    public float GetTargetAttributeSurplusPct(ActorBaseAttribueType attributeType, bool isTargetSelf) {
        // Returns the current/max ratio for the own actor or the target, for example Health 30 of
        // MaxHealth 120 gives 0.25; it returns 0 when there is no target.
        ActorBasicState target = isTargetSelf ? _basicState : Target;
        if (target == null)
            return 0f;

        float value = 0f;
        switch (attributeType) {
            case ActorBaseAttribueType.Hp:
                value = target.Health / target.MaxHealth;
                break;
            case ActorBaseAttribueType.Mp:
                value = target.Mana / target.MaxMana;
                break;
            case ActorBaseAttribueType.Sp:
                value = target.Stamina / target.MaxStamina;
                break;
            default:
                break;
        }

        return value;
    }

    public float GetTargetFacing(bool isTargetSelf) {
        // Returns 1 for facing right, -1 for facing left or no orienter, and 0 when there is no
        // target.
        ActorBasicState target = isTargetSelf ? _basicState : Target;
        if (target == null)
            return 0;

        var orienter = target.Orienter;
        if (orienter == null) {
            return -1;
        }

        return orienter.isFacingRight ? 1 : -1;
    }

    public Vector3 GetTargetPosition() {
        if (Target == null)
            return new Vector3(float.MaxValue, float.MaxValue); //推一个无穷大的坐标

        return Target.CachedTransform.position;
    }

    /// <summary>
    /// The actor is behind the target when its x is on the side the target faces away from, for
    /// example target facing right at x 5 and self at x 3; equal x counts as not behind.
    /// </summary>
    public bool IsInEnemyBack() {
        if (Target == null)
            return false;

        var orienter = Target.Orienter;
        if (orienter == null) {
            return false;
        }

        Vector3 pos = _basicState.CachedTransform.position;
        Vector3 enemyPos = Target.CachedTransform.position;
        if (orienter.isFacingRight && pos.x < enemyPos.x || !orienter.isFacingRight && pos.x > enemyPos.x) {
            return true;
        }

        return false;
    }

    public bool IsInPassiveState() {
        ActorBaseState state = _basicState.CurState;

        return state == ActorBaseState.OnHurt || state == ActorBaseState.Stun;
    }

    public bool IsTargetHasBuff(int buffId, bool isTargetSelf) {
        ActorBasicState target = isTargetSelf ? _basicState : Target;
        if (target == null)
            return false;

        ActorAttackState attack = target.Attack;
        if (attack == null)
            return false;

        return attack.FindBuff(buffId) != null;
    }

    public bool IsTargetInState(ActorBaseState state, bool isTargetSelf) {
        ActorBasicState target = isTargetSelf ? _basicState : Target;

        if (target == null)
            return false;

        return target.IsInState(state);
    }

    public bool IsTargetInPositiveState(PositiveState state, bool isTargetSelf) {
        ActorBasicState target = isTargetSelf ? _basicState : Target;

        if (target == null)
            return false;

        if (state == PositiveState.Invincible)
            return target.IsInvincible;
        else if (state == PositiveState.SuperArmor)
            return target.IsSuperArmor;

        return false;
    }

    public bool IsTargetAttacking(AttackType attackType) {
        if (Target == null)
            return false;

        ActorBaseState state = Target.CurState;
        bool normalAttack = state == ActorBaseState.Attack;
        bool skillAttack = state == ActorBaseState.SkillAttack;

        bool isAttacking = false;
        // Any attack type other than Default or Normal checks only for SkillAttack.
        if (attackType == AttackType.Default)
            isAttacking = normalAttack || skillAttack;
        else if (attackType == AttackType.Normal)
            isAttacking = normalAttack;
        else
            isAttacking = skillAttack;

        return isAttacking;
    }

    public bool IsTargetInNegativeState(NegativeState negativeState) {
        if (Target == null)
            return false;

        // These three checks come before the SpecialState lookup, so they work for actors without
        // that component.
        if (negativeState == NegativeState.OnHurt) {
            return Target.IsInState(ActorBaseState.OnHurt);
        }

        if (negativeState == NegativeState.FallDown) {
            return Target.IsFallDown;
        }

        if (negativeState == NegativeState.DefenceBroken) {
            return Target.IsDefenceBroken;
        }

        ActorSpecialState special = Target.SpecialState;
        if (special == null)
            return false;

        if (negativeState == NegativeState.SpecialDebuff) {
            return special.IsFreezed || special.IsHold || special.IsFreezed;
        }

        if (negativeState == NegativeState.SlowDown) {
            return special.IsSlowDown;
        }

        return false;
    }
    #endregion

    #region AI Methods
    private void SetupAI() {
        if (_aiType == ActorAIType.Invalid) {
            return;
        }

        // Only the Normal and Advanced types also search behind the actor.
        TrackBackward = _aiType == ActorAIType.Normal || _aiType == ActorAIType.Advanced;

        // Each case disables the other FSMs before enabling its own, which leaves at most one
        // enabled FSM named "AutoAttackFSM".
        switch (_aiType) {
            case ActorAIType.Basic:
                DisableAI(ActorAIType.Normal);
                DisableAI(ActorAIType.Advanced);
                EnableBasicAI();
                break;
            case ActorAIType.Normal:
                DisableBasicAI();
                DisableAI(ActorAIType.Advanced);
                EnableAI(ActorAIType.Normal);
                break;
            case ActorAIType.Advanced:
                DisableBasicAI();
                DisableAI(ActorAIType.Normal);
                EnableAI(ActorAIType.Advanced);
                break;
            case ActorAIType.Disabled:
                DisableBasicAI();
                DisableAI(ActorAIType.Normal);
                DisableAI(ActorAIType.Advanced);
                break;
            default:
                break;
        }
    }

    private void EnableAI(ActorAIType type) {
        // The renamed FSM is the one AIType1 looks for; a missing FSM is skipped without error.
        PlayMakerFSM fsm = _aiFsmList[(int)type];

        if (fsm == null) {
            return;
        }

        fsm.enabled = true;
        fsm.FsmName = "AutoAttackFSM";
    }

    private void DisableAI(ActorAIType type) {
        PlayMakerFSM fsm = _aiFsmList[(int)type];

        if (fsm == null) {
            return;
        }

        fsm.enabled = false;
        // Restores the FSM's own name; any type other than Normal gets the advanced name, so this
        // should only be passed Normal or Advanced.
        fsm.FsmName = type == ActorAIType.Normal ? "AutoAttackNormalFSM" : "AutoAttackAdvancedFSM";
    }

    private void EnableBasicAI() {
        PlayMakerFSM fsm = _aiFsmList[0];

        if (fsm == null) {
            return;
        }

        // The control mode from BattleConfigManager sets both the FSM's enableManualMode flag and
        // the actor controller's mode, keeping the two in step.
        ControllMode controllMode = BattleConfigManager.Instance.ControllMode;

        fsm.enabled = true;

        FsmBool value = fsm.FsmVariables.FindFsmBool("enableManualMode");
        if (value != null) {
            value.Value = controllMode == ControllMode.Manual;
        } else if (Global.DEBUG) {
            Debug.LogWarning("Failed to find variable: enableManualMode in AutoAttackBasicFSM.");
        }

        fsm.FsmName = "AutoAttackFSM";

        ActorController ctrl = _basicState.Controller;
        if (ctrl != null) {
            ctrl.ControllMode = controllMode;
        }
    }

    private void DisableBasicAI() {
        PlayMakerFSM fsm = _aiFsmList[0];

        if (fsm == null) {
            return;
        }

        fsm.enabled = false;
        // Turning off the basic AI also forces the controller back to Manual mode.
        fsm.FsmName = "AutoAttackBasicFSM";

        ActorController ctrl = _basicState.Controller;
        if (ctrl != null) {
            ctrl.ControllMode = ControllMode.Manual;
        }
    }
    #endregion
}
