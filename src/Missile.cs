/*
 * Drives a projectile's lifetime from firing to deactivation. OnFire, or OnEnable when
 * isFireOnStart is set, activates the attack and registers Tick with the timer manager. Hits and
 * hurts both count toward maxHitCount, and reaching it disables the attack. Tick then sets the
 * animator's destroy bool, either when the missile is inactive and not atomic or when liveTime has
 * passed. OnAnimatorMove deactivates the object near the end of the Destroy state, and OnDisable
 * cancels the timer. On each animator state change, all attacks on the handler are cleared and the
 * default attack is re-added while the missile is active.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BaseAttackState))]
[RequireComponent(typeof(AttackHandler))]
public class Missile : MonoBehaviour 
{
    const float MISSILE_TICK_INTERVAL = 0.1f;

    public bool isFireOnStart = false;
    public int maxHitCount;
	public float liveTime;
    /// <summary>
    /// When true, losing the attack does not end the missile, and only liveTime triggers
    /// destruction.
    /// </summary>
    public bool atomic = false;
    public string attack;

    int _curHitCount = 0;
    float _spawnTime = 0f;
	bool _active = false;
	bool _destroying = false;
	int _destroyStateHashId = 0;
	int _destroyBoolHashId = 0;
	int _curStateNameHash = 0;
    Animator _animator;
    BaseAttackState _attackState;
    AttackHandler _attackHandler;
    ActorOrienter _orienter;
    Base2dMove _move;
    Transform _attackCollider;
    Transform _hurtCollider;
    TimerEvent _timer;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _attackState = GetComponent<BaseAttackState>();
        _attackHandler = GetComponent<AttackHandler>();
        _orienter = GetComponent<ActorOrienter>();
        _move = GetComponent<Base2dMove>();

        _attackState.OnHitEvent += OnHit;
        _attackState.OnHurtEvent += OnHurt;
    }

    void OnDestroy()
    {
        _attackState.OnHitEvent -= OnHit;
        _attackState.OnHurtEvent -= OnHurt;
    }

    void Start()
    {
		_destroyStateHashId = Animator.StringToHash("Base Layer.Destroy");
		_destroyBoolHashId = Animator.StringToHash("destroy");
		// Seeds the last-seen state with the starting state, so the first
		// ClearExpiredAttackProperty call does not wipe attacks in that state.
		_curStateNameHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
    }

    void OnEnable()
    {
        if (isFireOnStart)
            EnableAttack();

        // Registered on every enable and cancelled on every disable, so a re-enabled missile never
        // holds two timers.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, MISSILE_TICK_INTERVAL, TimeType.Unscaled);
    }

    void OnDisable()
    {
        DisableAttack();

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public void OnFire(AttackAttributes attackAttributes, BaseAttackState parentAttack, 
        AttributesInheritType inheritType = AttributesInheritType.UseParent, bool isFacingRight = true)
    {
        if (_orienter != null)
        {
            _orienter.IsFacingRight = isFacingRight;
        }

        // Orientation is set before Init, and EnableAttack runs last, so the attack starts with
        // the facing and attributes already in place.
        _attackState.Init(attackAttributes, parentAttack, inheritType);

        if (_move != null)
        {
            _move.SetParent(parentAttack.transform);
        }

        EnableAttack();
    }

    void EnableAttack()
    {
        // A second activation, such as OnFire after isFireOnStart already fired, is a no-op and
        // keeps the original spawn time and hit count.
        if (_active)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Missile {0} already fired!", gameObject.name));
            }
            
            return;
        }

        _active = true;
        _curHitCount = 0;
    	_destroying = false;
        // This is scaled time, while the timer ticks in unscaled time. The liveTime check
        // therefore follows game time but is only sampled every 0.1 s.
        _spawnTime = Time.time;

        if (_move != null)
        {
            _move.enabled = true;
        }

        AddDefaultAttack();
    }

    void AddDefaultAttack()
    {
        if (attack != string.Empty)
        {
            _attackHandler.AddAttack(attack);
        }
    }

    void DisableAttack()
    {
        if (!_active)
        {
            return;
        }
        
        _active = false;

        if (_move != null)
        {
            _move.enabled = false;
        }

        if (attack != string.Empty)
        {
            _attackHandler.RemoveAttack(attack);
        }
    }

    void OnHit(BaseAttackState attack, HitType hitType)
    {
        if (!_active)
            return;

        // With maxHitCount 3, the third hit makes the count 3 and disables the attack. A value of
        // 0 disables on the first hit.
        _curHitCount++;

        if (_curHitCount >= maxHitCount)
        {
            DisableAttack();
        }
    }

    void OnHurt()
    {
        if (!_active)
            return;

        // Being hurt is counted exactly like a hit, so hurts also use up maxHitCount.
        OnHit(null, HitType.Normal);
    }
    
    void Tick()
    {
		if (_destroying)
			return;

        // deactivated or time is up
        if ((!atomic && !_active) || (Time.time - _spawnTime >= liveTime))
        {
            DisableAttack();

			// Prevents later ticks from re-running the destroy path while the Destroy animation
			// plays.
			_destroying = true;
			_animator.SetBool(_destroyBoolHashId, true);
        }
    }

    // for root-motion animation
    void OnAnimatorMove()
    {
        ClearExpiredAttackProperty();

        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

		// Deactivating here triggers OnDisable, which disables the attack and cancels the timer.
		if (info.nameHash == _destroyStateHashId && info.normalizedTime > 0.95f)
		{
			gameObject.SetActive(false);
		}
    }

    void AddAttackInstance(int id)
    {
        ClearExpiredAttackProperty();
        _attackHandler.AddAttack(id);
    }

    void RemoveAttackInstance(int id)
    {
        _attackHandler.RemoveAttack(id);
    }

    void ClearExpiredAttackProperty()
    {
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

        if (info.nameHash == _curStateNameHash)
        {
            return;
        }

        _curStateNameHash = info.nameHash;

        // Every attack added during the previous state, including ones from AddAttackInstance, is
        // dropped when the state changes.
        _attackHandler.ClearAttack();

        if (_active)
        {
            AddDefaultAttack();
        }
    }
}
