/*
 * Holds the combat state of one actor and publishes every change through its events: health with a
 * static shield, mana, stamina, tenacity, floating value, invincibility, defence,
 * alive/dying/dead, and the base and hurt states. SetAttributes stores the base values, and Init
 * copies them into the live fields and starts a repeating Tick that counts down invincibility and
 * regenerates stamina; ResetAttributes runs both steps again. Damage comes in through OnHurt,
 * which computes the injury and calls ModifyHealth, or through OnDOT; the static shield absorbs it
 * first, and on a world-boss scene the damage only raises events. Private helpers set
 * per-animation properties (temporary invincibility and tenacity, time stop, the atomic flag), and
 * ClearExpiredAttackProperty drops them whenever OnAnimatorMove sees a new animator state.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;



/// <summary>
/// Unity adds an Animator and an ActorAttachPoint with this component. Init and OnAnimatorMove use
/// the cached Animator with no null check, so they depend on it being there.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(ActorAttachPoint))]
public class ActorBasicState : MonoBehaviour
{
    /// <summary>
    /// On a critical hit the damage multiplier is this value plus the attacker's CritDamagePct. For
    /// example, a CritDamagePct of 0.5 gives a factor of 2.5.
    /// </summary>
    public const float CRIT_DAMAGE_FACTOR = 2.0f;
    /// <summary>
    /// Marks that no return to idle is pending. OnAnimatorMove only advances the idle sync while
    /// _syncToIdleDelay holds some other value.
    /// </summary>
    public const int INVALID_SYNC_TO_IDLE_DELAY = -100;

    /// <summary>
    /// Receives the applied health change, negative for damage, and whether the hit was critical.
    /// It is not raised when the clamped health ends up unchanged.
    /// </summary>
    public event Callback<float, HpChangeMiscType> OnHealthChangedEvent;
    public event Callback<float, HpChangeMiscType> OnWorldBossHealthChangedEvent;
    public event Callback<float> OnRestrainEvent;
    public event Callback<float> OnManaChangedEvent;
    /// <summary>
    /// Used only on the world-boss path. It receives the injury as a positive amount, for damage
    /// statistics.
    /// </summary>
    public event Callback<float> OnWorldBossHurtHealthChangedEvent;
    public event Callback<float> OnStaminaChangedEvent;
    /// <summary>
    /// OnDyingEvent fires when dying begins. OnDeadEvent fires once alive becomes false, before the
    /// animator is forced back to idle.
    /// </summary>
    public event Callback<ActorBasicState> OnDyingEvent;
    public event Callback<ActorBasicState> OnDeadEvent;
    public event Callback<bool> OnInvincibleEvent;
    public event Callback<bool> OnDefenceBrokenEvent;
    public event Callback<float> OnRunEvent;
    public event Callback<MoveDirection> OnDashEvent;
    /// <summary>
    /// When the defence is broken and stamina is also short, the reason sent is DefenseBroken.
    /// </summary>
    public event Callback<DashFailedType> OnDashFailedEvent;
    public event Callback OnStandUpEvent;
    public event Callback<ActorBaseState> OnBaseStateChangedEvent;
    public event Callback<ActorOnHurtState> OnHurtStateChangedEvent;
    public event Callback<int> OnAnimatorStateChangedEvent;
    public event Callback OnBaseSpeedChangedEvent;
    public event Callback<bool> OnAnimationAtomicChangedEvent;
    public event Callback<Camp, FormType, int, bool> OnTriggerBuffEvent;
    public event Callback OnResetAttibuteEvent;

    /// <summary>
    /// Period in seconds given to the timer that drives Tick. Stamina regeneration and the
    /// invincibility countdown use the FixedTime that actually elapsed, not this constant.
    /// </summary>
    private const float TICK_INTERVAL = 0.05f;

    private ActorMiscType _miscType;
    private ActorSceneType _sceneType;
    private FormType _formType;

    private float _lastTickTime;
    private TimerEvent _tickEvent;

    /// <summary>
    /// Base values owned by this component and filled by SetAttributes; changes here reach the live
    /// fields only on the next Init. The parent copy is filled by SetParentAttributes and is only
    /// exposed to callers.
    /// </summary>
    private ActorBasicAttributes _attributes;
    private ActorBasicAttributes _parentAttributes;

    /// <summary>
    /// Live maximums and defence, copied from _attributes in Init. The Max properties read these,
    /// but ModifyHealth and OnDOT clamp against _attributes.MaxHealth.
    /// </summary>
    private ObscuredFloat _defence;
    private ObscuredFloat _maxHealth;
    private ObscuredFloat _maxMana;
    private ObscuredFloat _maxStamina;

    private ObscuredFloat _health;
    private ObscuredFloat _mana;
    private ObscuredFloat _stamina;

    /// <summary>
    /// Static shield that takes negative health changes before health does. Init zeroes it and
    /// loads it from the attributes only after the initial health is applied.
    /// </summary>
    private float _maxStaticHp;
    private float _staticHp;

    /// <summary>
    /// Whenever the Tenacity or AdditionalTenacity setter changes a value, IsSuperArmor is set to
    /// whether the two values add up to more than zero.
    /// </summary>
    private float _tenacity;
    private float _floatingValue;

    /// <summary>
    /// Stamina taken by each dash, cached by UpdateDashStaminaCost. CanDash, CanDashPrivate and
    /// Dash all compare against this cached value.
    /// </summary>
    private float _dashStaminaCost;

    /// <summary>
    /// FixedTime of the last drop in stamina. Tick regenerates only after spRecoverInterval has
    /// passed since this time.
    /// </summary>
    private float _spReduceTime;

    /// <summary>
    /// Tenacity currently granted by SetTempTenacity, which it also added to the
    /// additional-tenacity cap. Zero means none is active.
    /// </summary>
    private float _animatorTempTenacity;

    /// <summary>
    /// Cap for additional tenacity. Adding tenacity raises both the cap and the current value,
    /// removing it lowers the cap and clamps the current value to it, and standing up refills the
    /// current value to the cap.
    /// </summary>
    private float _maxAdditionalTenacity;
    private float _additionalTenacity;

    /// <summary>
    /// Bonus values that the public properties add to the base attributes. Init clears them.
    /// </summary>
    private ActorAdditionalAttributes _additionalAttributes;

    /// <summary>
    /// Tick sets dying once health reaches zero. IsAlive reports false while dying. Dead leaves
    /// dying false and alive false.
    /// </summary>
    private bool _isDying;
    private bool _isAlive;
    /// <summary>
    /// Only OnDOT sets this, and nothing in this class clears it.
    /// </summary>
    private bool _isSuddenDie;


    private bool _isForceFallDwon;

    private bool _isDefending;

    private bool _isInvincible;
    /// <summary>
    /// Seconds of invincibility left. Tick counts it down.
    /// </summary>
    private float _invincibleTime;

    private bool _isDefenceBroken;

    private bool _isSuperArmor;

    /// <summary>
    /// A counter rather than a flag: the actor is unbeatable while it is above zero, so nested
    /// enables need the same number of disables.
    /// </summary>
    private float _isUnbeatable;

    private bool _isAnimatorInvincible;

    /// <summary>
    /// Sign convention for the last-injury fields: positive means damage was taken, negative means
    /// healing, and zero means the hit changed nothing or was blocked.
    /// </summary>
    private bool _isCritHurt;
    private float _lastInjury;
    private float _lastSoulPressInjury;
    private float _lastHurtRecoverHp;

    private Transform _cachedTransform;
    private Animator _animator;
    private List<SpriteRenderer> _rendererList = new List<SpriteRenderer>();

    /// <summary>
    /// Layer-0 state hash. Init seeds it, and OnAnimatorMove compares against it to detect a change
    /// of animator state.
    /// </summary>
    private int _curAnimatorStateNameHash;
    private bool _isAnimationAtomic;

    private ActorOrienter _orienter;
    private ActorInitializer _initializer;
    private ActorAttackState _attack;
    private AttackHandler _attackHandler;
    private ActorAIState _aiState;
    private ActorSpecialState _specialState;
    private ActorController _controller;
    private ActorAttachPoint _attachPoint;
    private ActorStateProxy _actorStateProxy;
    private ActorAttackEffect _attackEffect;

    /// <summary>
    /// Found in Awake by the name "CharacterBaseFSM". GetBaseFsmState returns an empty string when
    /// it was not found.
    /// </summary>
    private PlayMakerFSM _baseFsm;

    private bool _isTimeStopEnabled;

    private bool _initialized;

    private float _baseSpeed = 1.0f;
    /// <summary>
    /// Counts down in OnAnimatorMove calls after a forced switch to idle. It holds the sentinel
    /// while no sync is pending.
    /// </summary>
    private int _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;

    private ActorOnHurtState _onHurtState = ActorOnHurtState.Stand;

    private ActorBaseState _curState = ActorBaseState.Idle;
    private ActorBaseState _preState = ActorBaseState.Idle;

    private float _assemblyPoint = 0f; //合体确认点

    // 存储头发等等附件甲
    private List<SpriteRenderer> _attachRendererList = new List<SpriteRenderer>(); 

    private ActorAppearanceType _appearanceType = ActorAppearanceType.None;

    /// <summary>
    /// Display strings; element 0 is empty.
    /// </summary>
    public static readonly string[] STATE_NAME = { string.Empty , "Idle" , "Stun" , "Defend" , "Dash" , "Run" , "Attack", "Skill Attack" , "Handle Hurt" };


    public ActorBasicAttributes Attributes
    {
        get
        {
            return _attributes;
        }
    }

    public ActorBasicAttributes ParentAttributes
    {
        get
        {
            return _parentAttributes;
        }
    }

    public FormType FormType
    {
        get
        {
            return _formType;
        }
    }

    public ActorSpecialState SpecialState
    {
        get
        {
            return _specialState;
        }
    }

    /// <summary>
    /// Created on first access. Init calls the proxy's Init only if the proxy already exists, so a
    /// proxy first read after Init is not initialised until the next Init.
    /// </summary>
    public ActorStateProxy ActorStateProxy
    {
        get
        {
            if (_actorStateProxy == null)
            {
                _actorStateProxy = new ActorStateProxy(this);
            }
            return _actorStateProxy;
        }
    }

    public int Id
    {
        get
        {
            return _attributes.id;
        }
    }

    public int Stage
    {
        get
        {
            return _attributes.stage;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _attributes.growthLevel;
        }
    }

    public int PrefabId
    {
        get
        {
            return _attributes.prefabId;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            return _cachedTransform;
        }
    }

    public Animator Animator
    {
        get
        {
            return _animator;
        }
    }

    public ActorOrienter Orienter
    {
        get
        {
            return _orienter;
        }
    }

    public List<SpriteRenderer> RendererList
    {
        get
        {
            return _rendererList;
        }
    }

    public ActorInitializer Initializer
    {
        get
        {
            return _initializer;
        }
    }

    public ActorAttackState Attack
    {
        get
        {
            return _attack;
        }
    }

    public ActorAIState AIState
    {
        get
        {
            return _aiState;
        }
    }

    public ActorController Controller
    {
        get
        {
            return _controller;
        }
    }

    public ActorAttachPoint AttachPoint
    {
        get
        {
            return _attachPoint;
        }
    }

    public ActorAppearanceType AppearanceType
    {
        get
        {
            return _appearanceType;
        }
        set
        {
            _appearanceType = value;
        }
    }

    public float AssemblyPoint {
        get
		{
            return _assemblyPoint;
        }
        set
		{
			_assemblyPoint = value;
        }
        
    }

    public ActorMiscType MiscType
    {
        get
        {
            return _miscType;
        }
    }

    /// <summary>
    /// Caches sibling components. A missing one only produces a warning, and only when Global.DEBUG
    /// is set and the object name lacks "Test". _attack is used without a check in ResetAttributes,
    /// OnHurt and OnTriggerBuff, so those calls need it.
    /// </summary>
    private void Awake()
    {
        _cachedTransform = transform;
        _animator = GetComponent<Animator>();
        GetComponentsInChildren(_rendererList);
        _orienter = GetComponent<ActorOrienter>();
        _initializer = GetComponent<ActorInitializer>();
        _attack = GetComponent<ActorAttackState>();
        if (_attack == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Attack not bind!", gameObject.name));
        }
        _attackHandler = GetComponent<AttackHandler>();
        if (_attackHandler == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Attack handler not bind!", gameObject.name));
        }
        _aiState = GetComponent<ActorAIState>();
        if (_aiState == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor ai state not bind!", gameObject.name));
        }
        _baseFsm = ActionUtils.GetGameObjectFsm(gameObject, "CharacterBaseFSM");
        if (_baseFsm == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor base fsm not bind!", gameObject.name));
        }
        _specialState = GetComponent<ActorSpecialState>();
        if (_specialState == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor special state not bind!", gameObject.name));
        }
        _attachPoint = GetComponent<ActorAttachPoint>();
        if (_attachPoint == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor attach point not bind!", gameObject.name));
        }
        _controller = GetComponent<ActorController>();
        _attackEffect = GetComponent<ActorAttackEffect>();
        if (_attackEffect == null && Global.DEBUG && !gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor attack effect not bind!", gameObject.name));
        }
    }

    /// <summary>
    /// Copies each field into an instance this component owns instead of keeping the caller's
    /// object, creating that instance on the first call. It copies fewer fields than SetAttributes;
    /// staticHp, maxStaticHp, restrainInjuredRatio and skeletonStage are not copied.
    /// </summary>
    public void SetParentAttributes(ActorBasicAttributes attributes)
    {
        if (_parentAttributes == null)
        {
            _parentAttributes = new ActorBasicAttributes();
        }
        _parentAttributes.id = attributes.id;
        _parentAttributes.stage = attributes.stage;
        _parentAttributes.growthLevel = attributes.growthLevel;
        _parentAttributes.prefabId = attributes.prefabId;

        _parentAttributes.InitialHealth = attributes.InitialHealthBeforeDecrypt;
        _parentAttributes.MaxHealth = attributes.MaxHealthBeforeDecrypt;
        _parentAttributes.MaxMana = attributes.MaxManaBeforeDecrypt;
        _parentAttributes.maxStamina = attributes.maxStamina;
        _parentAttributes.Defence = attributes.DefenceBeforeDecrypt;
        _parentAttributes.maxTenacity = attributes.maxTenacity;
        _parentAttributes.maxFloatingValue = attributes.maxFloatingValue;
        _parentAttributes.mpRecoverSpeed = attributes.mpRecoverSpeed;
        _parentAttributes.mpHurtRecover = attributes.mpHurtRecover;
        _parentAttributes.mpHitRecover = attributes.mpHitRecover;
        _parentAttributes.mpCostRatio = attributes.mpCostRatio;
        _parentAttributes.spRecoverSpeedPct = attributes.spRecoverSpeedPct;
        _parentAttributes.spRecoverInterval = attributes.spRecoverInterval;
        _parentAttributes.spDashCostPct = attributes.spDashCostPct;
        _parentAttributes.spDefenceCostPct = attributes.spDefenceCostPct;
        _parentAttributes.spCostRatio = attributes.spCostRatio;
        _parentAttributes.finalMitigationPct = attributes.finalMitigationPct;
        _parentAttributes.soulPressStage = attributes.soulPressStage;
    }

    /// <summary>
    /// Resets every child sprite to white, stops the tick timer and clears the initialized flag.
    /// Unity runs Start only once per component, so after re-enabling, the actor must be set up
    /// again through Init or ResetAttributes.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < _rendererList.Count; i++)
        {
            _rendererList[i].color = Color.white;
        }
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
        _initialized = false;
    }

    // 更新手柄上负载的附件
    public void UpdateRenderer(SpriteRenderer render,bool isAdd)
	{
        if (isAdd)
        {
            //新加进来的颜色需要处理
            Color renderColor = render.color;
            renderColor.a = 1;
            render.color = renderColor;
        }
        if (isAdd && !_attachRendererList.Contains(render))
		{
            _attachRendererList.Add(render);
        }
		else if(!isAdd && _attachRendererList.Contains(render))
		{
            
            _attachRendererList.Remove(render);
        }
	}

    /// <summary>
    /// Changes only the alpha of the attached renderers, not of _rendererList, and keeps their RGB.
    /// </summary>
    private void UpdateRenderAlpha(float alpha)
    {
        //无敌状态，透明无敌半透明
        for(int i=0;i<_attachRendererList.Count;i++)
        {
            SpriteRenderer render = _attachRendererList[i];
            Color color = render.color;
            color.a = alpha;
            render.color = color;
        }
    }

    /// <summary>
    /// Fallback setup when nothing called Init before the first frame: creates an empty attribute
    /// set if needed and initialises with the None misc and scene types.
    /// </summary>
    private void Start()
    {
        if (!_initialized)
        {
            if (_attributes == null)
            {
                _attributes = new ActorBasicAttributes();
            }
            Init(miscType: ActorMiscType.None,sceneType:ActorSceneType.None);
        }
    }

    /// <summary>
    /// Clears the initialized flag so Init runs again instead of returning early. It keeps the
    /// current misc and form types but resets the scene type to None, then resets the attack side
    /// and fires OnResetAttibuteEvent last.
    /// </summary>
    public void ResetAttributes(ActorBasicAttributes basic, ActorAttackAttributes attack)
    {
        _initialized = false;

        SetAttributes(basic);
        Init(_miscType, _formType, ActorSceneType.None);

        _attack.ResetAttributes(attack);

        if (OnResetAttibuteEvent != null)
        {
            OnResetAttibuteEvent();
        }
    }

    /// <summary>
    /// Runs once per activation, guarded by _initialized; _attributes must already be set. It
    /// resets states and flags, loads the live values from _attributes, restarts the tick timer and
    /// seeds the animator hash. The order of the steps matters, as the notes below show.
    /// </summary>
    public void Init(ActorMiscType miscType, FormType formType = FormType.Entity, ActorSceneType sceneType = ActorSceneType.None)
    {
        if (_initialized)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} is already initialized!", Id));
            }
            return;
        }
        _miscType = miscType;
        _formType = formType;
        _sceneType = sceneType;

        _preState = ActorBaseState.Idle;
        _curState = ActorBaseState.Idle;
        _onHurtState = ActorOnHurtState.Stand;
        // Assigned through the property so the invincibility flag and its event follow the value.
        InvincibleTime = 0f;
        _isDefending = false;
        _isDefenceBroken = false;
        _isSuperArmor = false;
        _isUnbeatable = 0f;

        _isForceFallDwon = false;

        _defence = _attributes.Defence;
        _maxHealth = _attributes.MaxHealth;
        _maxMana = _attributes.MaxMana;
        _maxStamina = _attributes.maxStamina;

        // Health starts at zero so that ModifyHealth raises the health event with the full initial
        // amount.
        _health = 0f;
        _mana = 0f;
        _stamina = 0f;

        _tenacity = 0f;
        _additionalTenacity = 0f;
        _maxAdditionalTenacity = 0f;

        _floatingValue = 0f;

        // The shield is zeroed here and loaded only after ModifyHealth runs. With a positive
        // shield, ModifyHealth would take its StaticHp branch and leave health unchanged.
        _staticHp = 0f;
        _maxStaticHp = 0f;

        _additionalAttributes.Clear();

        ModifyHealth(_attributes.InitialHealth);

        _staticHp = _attributes.staticHp;
        _maxStaticHp = _attributes.maxStaticHp;

        // These setters clamp to their maximums. Mana and stamina start from zero, so their change
        // events report the full amount.
        Mana = _attributes.MaxMana;
        Stamina = _attributes.maxStamina;
        Tenacity = _attributes.maxTenacity;
        FloatingValue = _attributes.maxFloatingValue;

        // Runs after _maxStamina is assigned, because the cost is derived from MaxStamina.
        UpdateDashStaminaCost();

        // Setting zero first makes BaseSpeed = 1 always raise OnBaseSpeedChangedEvent, even when
        // the speed was already 1.
        _baseSpeed = 0f;
        BaseSpeed = 1f;

        _isTimeStopEnabled = false;

        _isDying = false;
        _isAlive = true;
        _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;

        _spReduceTime = 0f;

        // Any earlier timer is cancelled before a new one is added, so each actor has only one
        // Tick running.
        _lastTickTime = Singleton<TimeManager>.Instance.FixedTime;
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
        }
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, TICK_INTERVAL, TimeType.Unscaled);

        // Seeds the hash so the first OnAnimatorMove does not treat the current state as new.
        _curAnimatorStateNameHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;

        if (_actorStateProxy != null)
        {
            _actorStateProxy.Init();
        }

        // The flag is set last; calling Init again only logs a warning until ResetAttributes or
        // OnDisable clears it.
        _initialized = true;
    }

    /// <summary>
    /// Runs on the repeating timer and measures the elapsed time against _lastTickTime on the
    /// FixedTime clock.
    /// </summary>
    private void Tick()
    {
        // Dying starts only when health is exactly zero. The clamps in ModifyHealth and OnDOT make
        // damage stop at zero.
        if (_health == 0f && IsAlive)
        {
            IsDying = true;
        }
        float now = Singleton<TimeManager>.Instance.FixedTime;
        float delta = now - _lastTickTime;
        // The countdown pauses while LevelManager.ActorTimeStop is set, so a time stop does not
        // use up invincibility.
        if (_isInvincible && !Singleton<LevelManager>.Instance.ActorTimeStop)
        {
            InvincibleTime -= delta;
        }

        // Regeneration per tick is elapsed time × SpRecoverSpeedPct × MaxStamina. For example,
        // 0.05 s × 0.2 × 100 adds 1 stamina, about 20 per second. It waits while defending and for
        // spRecoverInterval after any drop.
        if (!_isDefending && now - _spReduceTime >= _attributes.spRecoverInterval)
        {
            Stamina += delta * SpRecoverSpeedPct * MaxStamina;
        }

        _lastTickTime = now;
    }


    /// <summary>
    /// A null argument is ignored. Otherwise it copies each field into the owned instance, creating
    /// that instance if needed. Live values do not change until Init runs.
    /// </summary>
    public void SetAttributes(ActorBasicAttributes attributes)
    {
        if (attributes == null)
        {
            return;
        }
       
        if (_attributes == null)
        {
            _attributes = new ActorBasicAttributes();
        }

        _attributes.id = attributes.id;
        _attributes.stage = attributes.stage;
        _attributes.growthLevel = attributes.growthLevel;
        _attributes.prefabId = attributes.prefabId;
        _attributes.InitialHealth = attributes.InitialHealthBeforeDecrypt;
        _attributes.MaxHealth = attributes.MaxHealthBeforeDecrypt;
        _attributes.MaxMana = attributes.MaxManaBeforeDecrypt;
        _attributes.maxStamina = attributes.maxStamina;
        _attributes.Defence = attributes.DefenceBeforeDecrypt;
        _attributes.staticHp = attributes.staticHp;
        _attributes.maxStaticHp = attributes.maxStaticHp;
        _attributes.maxTenacity = attributes.maxTenacity;
        _attributes.maxFloatingValue = attributes.maxFloatingValue;
        _attributes.mpRecoverSpeed = attributes.mpRecoverSpeed;
        _attributes.mpHurtRecover = attributes.mpHurtRecover;
        _attributes.mpHitRecover = attributes.mpHitRecover;
        _attributes.mpCostRatio = attributes.mpCostRatio;
        _attributes.spRecoverSpeedPct = attributes.spRecoverSpeedPct;
        _attributes.spRecoverInterval = attributes.spRecoverInterval;
        _attributes.spDashCostPct = attributes.spDashCostPct;
        _attributes.spDefenceCostPct = attributes.spDefenceCostPct;
        _attributes.spCostRatio = attributes.spCostRatio;
        _attributes.finalMitigationPct = attributes.finalMitigationPct;
        _attributes.restrainInjuredRatio = attributes.restrainInjuredRatio;
        _attributes.soulPressStage = attributes.soulPressStage;
        _attributes.skeletonStage = attributes.skeletonStage;
    }

    public float MaxHealth
    {
        get
        {
            return _maxHealth;
        }
    }

    public float MaxMana
    {
        get
        {
            return _maxMana;
        }
    }

    public float MaxStamina
    {
        get
        {
            return _maxStamina;
        }
    }

    public float MaxTenacity
    {
        get
        {
            return _attributes.maxTenacity;
        }
    }

    public float MaxFloatingValue
    {
        get
        {
            return _attributes.maxFloatingValue;
        }
    }

    /// <summary>
    /// The effective defence is the base defence plus the buff bonus. OnHurt subtracts it from the
    /// attacker's Atk.
    /// </summary>
    public float Defence
    {
        get
        {
            return _defence + _additionalAttributes.defence;
        }
    }

    public float BaseDefence
    {
        get
        {
            return _defence;
        }
    }

    public float AdditionalDefence
    {
        get
        {
            return _additionalAttributes.defence;
        }
        set
        {
            _additionalAttributes.defence = value;
        }
    }

    public float FinalMitigationPct
    {
        get
        {
            return _attributes.finalMitigationPct + _additionalAttributes.finalMitigationPct;
        }
    }

    public float AddFinalMitigationAttackHurtPct
    {
        get
        {
            return _additionalAttributes.finalMitigationAttackHurtPct;
        }
        set
        {
            _additionalAttributes.finalMitigationAttackHurtPct = value;
        }
    }

    public float AddFinalMitigationDotHurtPct
    {
        get
        {
            return _additionalAttributes.finalMitigationDotHurtPct;
        }
        set
        {
            _additionalAttributes.finalMitigationDotHurtPct = value;
        }
    }

    public float AddFinalMitigationSoulPressHurtPct
    {
        get
        {
            return _additionalAttributes.finalMitigationSoulPressHurtPct;
        }
        set
        {
            _additionalAttributes.finalMitigationSoulPressHurtPct = value;
        }
    }

    /// <summary>
    /// Turns the bonus into a damage multiplier: 1 − bonus, clamped to the range 0 to 1. A bonus of
    /// 0.3 gives 0.7, and −0.5 gives 1. When the result is 0, for example with a bonus of 1.2, it
    /// returns BattleConfigManager.minDamageFactor instead, so damage never drops to nothing. The
    /// DOT and soul-press variants below work the same way.
    /// </summary>
    public float FinalMitigationAttackHurtPct
    {
        get
        {
            float value = 1.0f - _additionalAttributes.finalMitigationAttackHurtPct;
            value = Mathf.Clamp01(value);
            if (value == 0f)
            {
                return Singleton<BattleConfigManager>.Instance.minDamageFactor;
            }
            return value;
        }
    }

    public float FinalMitigationDotHurtPct
    {
        get
        {
            float value = 1.0f - _additionalAttributes.finalMitigationDotHurtPct;
            value = Mathf.Clamp01(value);
            if (value == 0f)
            {
                return Singleton<BattleConfigManager>.Instance.minDamageFactor;
            }
            return value;
        }
    }

    public float FinalMitigationSoulPressHurtPct
    {
        get
        {
            float value = 1.0f - _additionalAttributes.finalMitigationSoulPressHurtPct;
            value = Mathf.Clamp01(value);
            if (value == 0f)
            {
                return Singleton<BattleConfigManager>.Instance.minDamageFactor;
            }
            return value;
        }
    }

    public float RestrainInjuredRatio
    {
        get
        {
            return _attributes.restrainInjuredRatio;
        }
    }

    public float AdditionalFinalMitigationPct
    {
        get
        {
            return _additionalAttributes.finalMitigationPct;
        }
        set
        {
            _additionalAttributes.finalMitigationPct = value;
        }
    }

    public float MpRecoverSpeed
    {
        get
        {
            return _attributes.mpRecoverSpeed + _additionalAttributes.mpRecoverSpeed;
        }
    }

    public float AdditionalMpRecoverSpeed
    {
        get
        {
            return _additionalAttributes.mpRecoverSpeed;
        }
        set
        {
            _additionalAttributes.mpRecoverSpeed = value;
        }
    }

    public float MpHurtRecover
    {
        get
        {
            return _attributes.mpHurtRecover;
        }
    }

    public float MpHitRecover
    {
        get
        {
            return _attributes.mpHitRecover;
        }
    }

    public float MpCostRatio
    {
        get
        {
            return _attributes.mpCostRatio + _additionalAttributes.mpCostRatio;
        }
    }

    public float AdditionalMpCostRatio
    {
        get
        {
            return _additionalAttributes.mpCostRatio;
        }
        set
        {
            _additionalAttributes.mpCostRatio = value;
        }
    }

    public float SpCostRatio
    {
        get
        {
            return _attributes.spCostRatio + _additionalAttributes.spCostRatio;
        }
    }

    /// <summary>
    /// Only this ratio setter recomputes the cached dash cost, because SpDashCostPct depends on
    /// SpCostRatio.
    /// </summary>
    public float AdditionalSpCostRatio
    {
        get
        {
            return _additionalAttributes.spCostRatio;
        }
        set
        {
            _additionalAttributes.spCostRatio = value;
            UpdateDashStaminaCost();
        }
    }

    public float SpRecoverSpeedPct
    {
        get
        {
            return _attributes.spRecoverSpeedPct + _additionalAttributes.spRecoverSpeedPct;
        }
    }

    public float AdditionalSpRecoverSpeedPct
    {
        get
        {
            return _additionalAttributes.spRecoverSpeedPct;
        }
        set
        {
            _additionalAttributes.spRecoverSpeedPct = value;
        }
    }

    public float SpDefenceCostPct
    {
        get
        {
            return _attributes.spDefenceCostPct * SpCostRatio;
        }
    }

    public float SpDashCostPct
    {
        get
        {
            return _attributes.spDashCostPct * SpCostRatio;
        }
    }

    /// <summary>
    /// The cost is MaxStamina × spDashCostPct × SpCostRatio, with a floor of 1. For example, 100 ×
    /// 0.2 × 0.75 = 15. With MaxStamina at 0 the cost is still 1.
    /// </summary>
    private void UpdateDashStaminaCost()
    {
        _dashStaminaCost = Mathf.Max(1.0f, MaxStamina * SpDashCostPct);
    }

    public float HpRecoverEnhancement
    {
        get
        {
            return _additionalAttributes.hpRecoverEnhancement;
        }
        set
        {
            _additionalAttributes.hpRecoverEnhancement = value;
        }
    }

    /// <summary>
    /// The additional recovery enhancement, with a floor of −1.
    /// </summary>
    public float FinalHpRecoverEnhancement
    {
        get
        {
            return Mathf.Max(_additionalAttributes.hpRecoverEnhancement, -1.0f);
        }
    }

    public float Health
    {
        get
        {
            return _health;
        }
    }

    public float StaticHp
    {
        get
        {
            return _staticHp;
        }
    }

    public float MaxStaticHp
    {
        get
        {
            return _maxStaticHp;
        }
    }

    /// <summary>
    /// Replaces health with the given value without clamping and reports the difference through
    /// OnWorldBossHealthChangedEvent. For example, going from 500 to 420 reports −80. An equal
    /// value does nothing.
    /// </summary>
    public void WorldBossSetHp(float newHp)
    {
        if (newHp == _health)
        {
            return;
        }

        ObscuredFloat preHp = _health;

        _health = newHp;
         
        float delta = _health - preHp;

        // 通知血量变化
        if (OnWorldBossHealthChangedEvent != null)
        {
            OnWorldBossHealthChangedEvent(delta, HpChangeMiscType.Default);
        }
    }


    /// <summary>
    /// Lets the shield take negative changes first. With a shield of 50 and a delta of −30, the
    /// shield becomes 20; callers then see StaticHp &gt; 0 and do not use the returned value. With
    /// a delta of −80 the shield goes to 0 and −30 is returned, which callers apply to health.
    /// Positive deltas, or a shield already at zero, pass through unchanged.
    /// </summary>
    private float UpdateStaticHp(float delta, bool isCritHurt = false)
    {
        float newDelta = delta;
        if (delta < 0.0f && _staticHp > 0.0f)
        {
            float newStaticHp = _staticHp + delta;
            _staticHp = newStaticHp > 0.0f ? newStaticHp : 0.0f;
            newDelta = newStaticHp;
        }
        return newDelta;
    }

    /// <summary>
    /// Used on the world-boss scene. A positive value is stored directly as health, which is how
    /// Init's initial health arrives, and no event is raised. A negative value leaves health
    /// unchanged and only records the injury and raises the hurt and statistics events.
    /// </summary>
    public void WorldBossModifyHealth(float delta, bool isCritHurt = false)
    {

        if (delta > 0f)
        {
            _health = delta;
            return;
        }

        _lastInjury = -delta;
        // 通知血量变化
        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(delta, isCritHurt ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
        }

        // 世界boss伤害统计通知
        if (OnWorldBossHurtHealthChangedEvent != null)
        {
            OnWorldBossHurtHealthChangedEvent(_lastInjury);
        }
    }

    /// <summary>
    /// Applies a health change after the shield and records it in _lastInjury. World-boss scenes go
    /// to WorldBossModifyHealth instead.
    /// </summary>
    public void ModifyHealth(float delta, bool isCritHurt = false)
    {

        if (_sceneType == ActorSceneType.WorldBoss)
        {
            WorldBossModifyHealth(delta, isCritHurt);
            return;
        }

        _isCritHurt = isCritHurt;
        float deltaHp = 0.0f;

        float newDelta = UpdateStaticHp(delta);

        // While the shield is still up, the whole delta is reported as the change even though
        // health does not move.
        if (StaticHp > 0.0f)
        {
            deltaHp = delta;
        }
        else
        {
            delta = newDelta;
            ObscuredFloat oldHp = _health;
            // Health is clamped to the range 0 to _attributes.MaxHealth. For example, 30 − 50
            // becomes 0 and the change reported is −30. If the clamp leaves health unchanged, no
            // event fires and the last injury is zero.
            float newHp = Mathf.Clamp(oldHp + delta, 0.0f, _attributes.MaxHealth);

            if (oldHp == newHp)
            {
                _lastInjury = 0.0f;
                return;
            }

            deltaHp = newHp - oldHp;
            _health = newHp;
        }
        // Stores the opposite sign of the change, so 30 damage becomes 30 and a heal of 10 becomes
        // −10.
        _lastInjury = -deltaHp;
    
        // 通知血量变化
        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(deltaHp, _isCritHurt ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
        }
    }

    /// <summary>
    /// Clamps to the range 0 to _maxMana and raises OnManaChangedEvent with the signed change.
    /// Nothing happens when the clamped value equals the current one.
    /// </summary>
    public float Mana
    {
        get
        {
            return _mana;
        }
        set
        {
            value = Mathf.Clamp(value, 0.0f, _maxMana);
            float preMpValue = _mana;
            if (preMpValue == value)
            {
                return;
            }
            float deltaValue = value - preMpValue;
            _mana = value;

            if (OnManaChangedEvent != null)
            {
                OnManaChangedEvent(deltaValue);
            }
        }
    }

    /// <summary>
    /// Flag for animator-driven invincibility. It raises OnInvincibleEvent only when the combined
    /// IsInvincible value flips, and it makes the attached renderers transparent while on and
    /// opaque again when off.
    /// </summary>
    private bool IsAnimatorInvicible
    {
        set
        {
            if (_isAnimatorInvincible == value)
            {
                return;
            }
            bool preValue = IsInvincible;
            _isAnimatorInvincible = value;
            bool curValue = IsInvincible;
            if (curValue != preValue && OnInvincibleEvent != null)
            {
                OnInvincibleEvent(curValue);
            }
            //透明度处理
            UpdateRenderAlpha(_isAnimatorInvincible ? 0 : 1);
        }
    }

    /// <summary>
    /// The actor is invincible while a timer is running or the animator flag is set. The private
    /// setter is driven only by InvincibleTime, and the event fires only when the combined value
    /// changes.
    /// </summary>
    public bool IsInvincible
    {
        get
        {
            return _isInvincible || _isAnimatorInvincible;
        }
        private set
        {
            if (_isInvincible == value)
            {
                return;
            }
            bool preValue = IsInvincible;
            _isInvincible = value;
            bool curValue = IsInvincible;
            if (curValue != preValue && OnInvincibleEvent != null)
            {
                OnInvincibleEvent(curValue);
            }
        }
    }

    public float InvincibleTime
    {
        get
        {
            return _invincibleTime;
        }
        private set
        {
            _invincibleTime = Mathf.Max(0.0f, value);
            IsInvincible = _invincibleTime > 0f;
        }
    }

    /// <summary>
    /// Adds to or takes from the remaining time, which never drops below zero. With 2 s left,
    /// SetInvincible(true, 3) gives 5 s, and SetInvincible(false, 5) gives 0 s and ends the timer.
    /// </summary>
    public void SetInvincible(bool isInvincible, float duration)
    {
        if (!isInvincible)
        {
            duration = -duration;
        }
        InvincibleTime += duration;
    }

    public bool IsUnbeatable
    {
        get
        {
            return _isUnbeatable > 0f;
        }
    }

    /// <summary>
    /// Two calls with true need two calls with false before the actor can be damaged again.
    /// </summary>
    public void SetUnbeatable(bool isUnbeatable)
    {
        _isUnbeatable += isUnbeatable ? 1.0f : -1.0f;
    }

    public void SetSuperArmor(bool isSuperArmor)
    {
        IsSuperArmor = isSuperArmor;
    }

    public bool IsSuperArmor
    {
        get
        {
            return _isSuperArmor;
        }
        private set
        {
            if (_isSuperArmor == value)
            {
                return;
            }
            _isSuperArmor = value;
        }
    }

    public bool IsFloatingTired
    {
        get
        {
            return _floatingValue == 0.0f;
        }
    }

    public bool IsDefenceBroken
    {
        get
        {
            return _isDefenceBroken;
        }
        private set
        {
            if (_isDefenceBroken == value)
            {
                return;
            }
            _isDefenceBroken = value;
            if (OnDefenceBrokenEvent != null)
            {
                OnDefenceBrokenEvent(_isDefenceBroken);
            }
        }
    }

    public bool IsFallDown
    {
        get
        {
            return _onHurtState == ActorOnHurtState.FallDown;
        }
    }

    public bool IsFloating
    {
        get
        {
            return _onHurtState == ActorOnHurtState.Floating;
        }
    }

    public bool IsDefending
    {
        get
        {
            return _isDefending;
        }
    }

    /// <summary>
    /// Defending is not allowed while the defence is broken or while SpecialState reports the actor
    /// as trapped.
    /// </summary>
    public bool CanDefend
    {
        get
        {
            if (_isDefenceBroken)
            {
                return false;
            }
            if (_specialState != null)
            {
                return !_specialState.IsTrapped;
            }
            return true;
        }
    }

    /// <summary>
    /// Public check used before dashing. When the dash is not possible and failure events are
    /// wanted, it sends DefenseBroken if the defence is broken, otherwise StaminaLack.
    /// </summary>
    public bool CanDash(bool isSendFailedEvent = true)
    {
        bool lackStamina = _stamina < _dashStaminaCost;
        bool canDash = !_isDefenceBroken && !lackStamina;
        
        if (!canDash && isSendFailedEvent && OnDashFailedEvent != null)
        {
            OnDashFailedEvent(_isDefenceBroken ? DashFailedType.DefenseBroken : DashFailedType.StaminaLack); // 发送失败事件
        }
        
        return canDash;
    }

    /// <summary>
    /// Removes all tenacity: the temporary amount, all additional tenacity by removing the whole
    /// cap, and the base tenacity. This turns super armor off.
    /// </summary>
    private void ClearTenacity()
    {
        ClearTempTenacity();
        RemoveAdditionalTenacity(_maxAdditionalTenacity);
        Tenacity = 0f;
    }

    /// <summary>
    /// Works only while IsSuperArmor is set. Additional tenacity absorbs damage first. With 10
    /// additional and a delta of 25, the additional drops to 0 and the base tenacity loses 15. With
    /// a delta of 5, the additional drops to 5 and the base is untouched.
    /// </summary>
    private void ReduceTenacity(float delta)
    {
        if (!_isSuperArmor)
        {
            return;
        }

        float newDelta = delta;

        if (AdditionalTenacity > 0f)
        {
            newDelta = delta - AdditionalTenacity;
            
            AdditionalTenacity -= delta;

            if(newDelta <= 0.0f)
            {
                return;
            }
        }
        Tenacity -= newDelta;
    }

    /// <summary>
    /// Negative values are stored as 0. Each real change recomputes IsSuperArmor.
    /// </summary>
    public float AdditionalTenacity
    {
        get
        {
            return _additionalTenacity;
        }
        private set
        {
            if (value < 0.0f)
            {
                value = 0.0f;
            }
            if (_additionalTenacity == value)
            {
                return;
            }
            _additionalTenacity = value;
            IsSuperArmor = _tenacity + _additionalTenacity > 0.0f;
        }
    }

    /// <summary>
    /// Clamped to the range 0 to MaxTenacity before it is stored.
    /// </summary>
    public float Tenacity
    {
        get
        {
            return _tenacity;
        }
        private set
        {
            value = Mathf.Clamp(value, 0.0f, MaxTenacity);
            if (_tenacity == value)
            {
                return;
            }
            _tenacity = value;
            IsSuperArmor = _tenacity + _additionalTenacity > 0.0f;
        }
    }

    /// <summary>
    /// The new value is clamped to the range 0 to _maxStamina. The event receives the clamped
    /// change.
    /// </summary>
    public float Stamina
    {
        get
        {
            return _stamina;
        }
        set
        {
            float newValue = Mathf.Clamp(value, 0.0f, (float)_maxStamina);
            float preValue = _stamina;
            if (preValue == value)
            {
                return;
            }
            float deltaValue = newValue - preValue;
            // Any drop restarts the regeneration delay that Tick checks.
            if (deltaValue < 0f)
            {
                _spReduceTime = Singleton<TimeManager>.Instance.FixedTime;
            }
            _stamina = newValue;
            // A broken defence recovers only when stamina is completely refilled.
            if (newValue == MaxStamina)
            {
                IsDefenceBroken = false;
            }
            if (OnStaminaChangedEvent != null)
            {
                OnStaminaChangedEvent(deltaValue);
            }
        }
    }

    public float FloatingValue
    {
        get
        {
            return _floatingValue;
        }
        // Clamped to the range 0 to MaxFloatingValue. IsFloatingTired becomes true once it reaches
        // 0.
        private set
        {
            value = Mathf.Clamp(value, 0.0f, MaxFloatingValue);
            if (_floatingValue == value)
            {
                return;
            }
            _floatingValue = value;
        }
    }

    public float BaseSpeed
    {
        get
        {
            return _baseSpeed;
        }
        set
        {
            if (_baseSpeed == value)
            {
                return;
            }
            _baseSpeed = value;
            if (OnBaseSpeedChangedEvent != null)
            {
                OnBaseSpeedChangedEvent();
            }
        }
    }

    /// <summary>
    /// Raises the cap and the current additional tenacity together, so a refill on stand-up
    /// restores this amount as well.
    /// </summary>
    public void AddAdditionalTenacity(float delta)
    {
        _maxAdditionalTenacity += delta;
        AdditionalTenacity += delta;
    }

    /// <summary>
    /// Lowers the cap and clamps the current value to it. With a cap of 30 and a current value of
    /// 25, removing 10 gives a cap of 20 and a current value of 20.
    /// </summary>
    public void RemoveAdditionalTenacity(float delta)
    {
        _maxAdditionalTenacity -= delta;
        if (AdditionalTenacity > _maxAdditionalTenacity)
        {
            AdditionalTenacity = _maxAdditionalTenacity;
        }
    }

    public bool IsCritHurt
    {
        get
        {
            return _isCritHurt;
        }
    }

    public bool IsSuddenDie
    {
        get
        {
            return _isSuddenDie;
        }
    }

    public float LastInjury
    {
        get
        {
            return _lastInjury;
        }
    }

    public float LastSoulPressInjury
    {
        get
        {
            return _lastSoulPressInjury;
        }
    }

    public float LastHurtRecoverHp
    {
        get
        {
            return _lastHurtRecoverHp;
        }
    }

    /// <summary>
    /// Restraint runs in a cycle: Human over Hun, Hun over XuQuan, XuQuan over Human. The
    /// attacker's Restrain is compared with this actor's Attack.Restrain.
    /// </summary>
    private bool IsRestrainRalationShip( BaseAttackState attacker)
    {
        if ((attacker.Restrain == Restrain.Human && Attack.Restrain == Restrain.Hun) || (attacker.Restrain == Restrain.Hun&&Attack.Restrain == Restrain.XuQuan )||(attacker.Restrain == Restrain.XuQuan && Attack.Restrain == Restrain.Human))
		{
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns false when the hit is ignored: the actor is invincible or dead, a downed actor is
    /// hit by a block without isFallDownHit, or the actor is unbeatable. Otherwise it applies the
    /// damage or the guard cost and returns true.
    /// </summary>
    public bool OnHurt(BaseAttackState attacker, AttackBlock attackBlock)
    {
        if (IsInvincible || IsDead)
        {
            return false;
        }
        if (IsFallDown && !attackBlock.isFallDownHit)
        {
            return false;
        }
        // While unbeatable and not guarding, or guarding with a broken defence, the hit still
        // wears down tenacity by the block's extra tenacity damage, but health is not changed.
        if (IsUnbeatable)
        {
            if (!_isDefending || _isDefenceBroken)
            {
                ReduceTenacity(attackBlock.extraTenacityDamage);
            }
            if (Global.LOG)
            {
                Debug.Log(string.Format("actor:{0}无敌状态 不受伤 _isUnbeatable：{1} time:{2}", ActorName, _isUnbeatable, Singleton<TimeManager>.Instance.SystemTime));
            }
            _lastInjury = 0.0f;
            _lastSoulPressInjury = 0.0f;
            return false;
        }

        // The crit chance is the attacker's AbilityCrit, compared with RandomUtil.Random().
        bool isCrit = RandomUtil.Random() < attacker.AbilityCrit;

        float critDamageFactor = isCrit ? CRIT_DAMAGE_FACTOR + attacker.CritDamagePct : 1.0f;

        // 攻击方伤害修正 与 受击方减免修正
        float finalDamagePctAndMitigationPct = 1.0f + attacker.FinalDamagePct - FinalMitigationPct;

        // 最终伤害 = max(原始攻击力 - 防御力, 原始攻击力*0.01) * 伤害系数 * extra伤害系数 * 暴击系数 * 最终伤害修正
        float atk = attacker.Atk;
        float restrainFactor = 1f;

        //克制属性
        float restrainInjuredRatio = 0;
        // When the attacker restrains this actor, the injury is multiplied by 1 plus this actor's
        // RestrainInjuredRatio.
        if (IsRestrainRalationShip(attacker))
        {
            restrainInjuredRatio = RestrainInjuredRatio;
            restrainFactor += restrainInjuredRatio;
        }

        // Worked example: Atk 100 and Defence 30 give max(70, 1) = 70. With a damage factor of
        // 1.5, extras of 1, a crit factor of 2.5 and 1 + 0.1 − 0.2 = 0.9, the base injury is
        // 236.25. When Defence exceeds Atk, the floor is 1% of Atk.
        float baseInjury = Mathf.Max(atk - Defence, atk * 0.01f) * attackBlock.damageFactor * attacker.DamageFactorExtras * critDamageFactor * finalDamagePctAndMitigationPct;
        float injury = baseInjury * restrainFactor;
        
        // 普攻伤害减免
        float attackFinalMitigationPct = FinalMitigationAttackHurtPct;
        // Continuing the example: a restrain ratio of 0.2 gives 283.5, and an attack mitigation of
        // 0.9 gives a final injury of 255.15.
        float finalInjury = injury * attackFinalMitigationPct;

        // 防御状态
        if (_isDefending)
        {
            // 防御状态下体力消耗 = 伤害 * 防御体力消耗比例
            float costStamina = finalInjury * attackBlock.spDamageFactor * SpDefenceCostPct;
            // Guarding spends stamina equal to finalInjury × the block's spDamageFactor ×
            // SpDefenceCostPct, and the drop delays regeneration.
            Stamina -= costStamina;

            // When guarding empties stamina, the defence breaks and all tenacity is cleared. The
            // same hit then goes through below as a received attack.
            if (_stamina == 0.0f)
            {
                IsDefenceBroken = true;
                ClearTenacity();
            }
        }

        // The hit lands when the actor is not guarding or the guard has broken. A guard that holds
        // records zero injury.
        bool isReceivedAttack = !_isDefending || _isDefenceBroken;
        if (isReceivedAttack)
        {
            ReduceTenacity(finalInjury + attackBlock.extraTenacityDamage);
            ModifyHealth(-finalInjury, isCrit);
            // The restrain bonus is reported as a negative amount, taken from the injury before
            // the restrain and mitigation factors. In the example that is 0.2 × 236.25 = 47.25.
            float restrainInjuredValue = restrainInjuredRatio*baseInjury;
            if (restrainInjuredValue > 0 && OnRestrainEvent!=null)
            {
                OnRestrainEvent(-restrainInjuredValue);
            }
        }
        else
        {
            _lastInjury = 0.0f;
            _lastSoulPressInjury = 0.0f;
        }
        // Records the landed final injury, or 0 if the guard held.
        _lastHurtRecoverHp = isReceivedAttack ? finalInjury : 0.0f;
        return true;
    }

    /// <summary>
    /// Used on the world-boss scene. It does not change health; it records the injury with a
    /// negative sign and raises the hurt and statistics events.
    /// </summary>
    private void WorldBossOnDOT(ActorAttackState caster, float injury,
    HpChangeMiscType hpChangedType = HpChangeMiscType.Default)
    {
        _lastInjury = -injury;
        // 通知血量变化
        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(-injury, _isCritHurt ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
        }

        // 世界boss伤害统计通知
        if (OnWorldBossHurtHealthChangedEvent != null)
        {
            OnWorldBossHurtHealthChangedEvent(injury);
        }
    }

    /// <summary>
    /// Applies damage over time after the shield, raises the health event with the given change
    /// type, then reports a DOT hit back to the caster. Unlike OnHurt, it does not check
    /// invincibility, death or guarding.
    /// </summary>
    public void OnDOT(ActorAttackState caster, float injury, bool isSuddenDie = false,
	    HpChangeMiscType hpChangedType = HpChangeMiscType.Default)
    {
        if (_sceneType == ActorSceneType.WorldBoss)
        {
            WorldBossOnDOT(caster, injury, hpChangedType);
            return;
        }

        if (isSuddenDie)
        {
            _isSuddenDie = isSuddenDie;
        }
        _isCritHurt = false;
        float deltaHp = 0.0f;

        // The shield absorbs first, and while it stays up the full injury is reported without
        // touching health.
        float newDelta = UpdateStaticHp(-injury);

        if (StaticHp > 0.0f)
        {
            deltaHp = -injury;
        }
        else
        {
            ObscuredFloat oldHp = _health;
            // The injury becomes whatever the shield did not absorb. For example, health 100 with
            // a shield of 0 and an injury of 40 gives 60, a change of −40 and a last injury of 40.
            injury = -newDelta;
            float newHp = Mathf.Clamp(oldHp - injury, 0.0f, _attributes.MaxHealth);

            if (oldHp == newHp)
            {
                _lastInjury = 0.0f;
                _lastSoulPressInjury = 0.0f;

                return;
            }

            deltaHp = newHp - oldHp;
            _health = newHp;
        }
        _lastInjury = -deltaHp;
        _lastSoulPressInjury = 0.0f;
        // The soul-press injury holds a value only during the health event and the caster's OnHit
        // below, and is reset to zero afterwards, so it must be read inside those calls.
        if (hpChangedType == HpChangeMiscType.SoulPressHurt)
        {
            _lastSoulPressInjury = -deltaHp;
        }

        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(deltaHp, hpChangedType);
        }

        // The caster receives this actor's attack state, its own current AttackBlock and
        // HitType.DOT.
        caster.OnHit(Attack, caster.AttackBlock, HitType.DOT);
        _lastSoulPressInjury = 0.0f;
    }

    public bool IsDead
    {
        get
        {
            return !_isAlive;
        }
    }

    /// <summary>
    /// The actor counts as alive only while neither dead nor dying. Setting alive to false raises
    /// OnDeadEvent and then forces the animator back to idle.
    /// </summary>
    public bool IsAlive
    {
        get
        {
            return _isAlive && !_isDying;
        }
        private set
        {
            if (_isAlive == value)
            {
                return;
            }
            _isAlive = value;
            if (!_isAlive)
            {
                if (OnDeadEvent != null)
                {
                    OnDeadEvent(this);
                }

                ForceSyncAnimatorToIdleState();
            }
        }
    }

    /// <summary>
    /// Entering dying clears tenacity, empties stamina, breaks the defence, pauses the special
    /// state, removes the front effect for the soul-press stage and then raises OnDyingEvent.
    /// Leaving dying has no side effects.
    /// </summary>
    public bool IsDying
    {
        get
        {
            return _isDying;
        }
        private set
        {
            if (_isDying == value)
            {
                return;
            }
            _isDying = value;
            if (_isDying)
            {
                ClearTenacity();
                Stamina = 0f;
                IsDefenceBroken = true;
                if (_specialState != null)
                {
                    _specialState.SetPause(true);
                }
                if (_controller != null)
                {
                    _controller.UpdateActorEffect(SoulPressStage, ActorEffectUpdateMode.Remove, "EffectFront");
                }
                if (OnDyingEvent != null)
                {
                    OnDyingEvent(this);
                }
            }
        }
    }

    public int SoulPressStage {
        get
        {
            return _attributes.soulPressStage;
        }
    }

    public int SkeletonStage
    {
        get
        {
            return _attributes.skeletonStage;
        }
    }

    /// <summary>
    /// Makes sure the dying side effects and event have run, then ends dying and marks the actor
    /// dead, which raises OnDeadEvent and starts the idle sync.
    /// </summary>
    public void Dead()
    {
        if (!IsDying)
        {
            IsDying = true;
        }
        IsDying = false;
        IsAlive = false;
    }

    /// <summary>
    /// Starting to defend is refused while CanDefend is false. Stopping always works. Repeating the
    /// current state does nothing.
    /// </summary>
    public void Defend(bool isDefend)
    {
        if (_isDefending == isDefend)
        {
            return;
        }
        if (isDefend && !CanDefend)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can not defend!"));
            }
            return;
        }
        _isDefending = isDefend;
    }

    public void Run(float target)
    {
        if (OnRunEvent != null)
        {
            OnRunEvent(target);
        }
    }

    /// <summary>
    /// Same test as CanDash, but it raises no event and only logs when the dash is refused.
    /// </summary>
    private bool CanDashPrivate
    {
        get
        {
            if (!_isDefenceBroken && _stamina >= _dashStaminaCost)
            {
                return true;
            }
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can not dash!"));
            }
            return false;
        }
    }

    /// <summary>
    /// Spends the cached dash cost before raising OnDashEvent. The spend goes through the Stamina
    /// setter, so it also delays regeneration.
    /// </summary>
    public void Dash(MoveDirection dir)
    {
        if (!CanDashPrivate)
        {
            return;
        }
        Stamina -= _dashStaminaCost;
        if (OnDashEvent != null)
        {
            OnDashEvent(dir);
        }
    }

    public void Floating(float delta)
    {
        FloatingValue = _floatingValue - delta;
    }

    /// <summary>
    /// Turning this on removes all tenacity and floating value and sets a very large gravity scale
    /// on SpecialState so the actor drops at once. Turning it off restores a gravity scale of 1.
    /// SpecialState is used without a null check here.
    /// </summary>
    public bool IsForceFallDwon
    {
        get
        {
            return _isForceFallDwon;
        }
        set
        {
            if (_isForceFallDwon == value)
            {
                return;
            }
            _isForceFallDwon = value;
            if (_isForceFallDwon)
            {
                AdditionalTenacity = 0f;
                Tenacity = 0f;
                FloatingValue = 0f;
                SpecialState.SetGravityScale(100000f);
            }
            else
            {
                SpecialState.SetGravityScale(1.0f);
            }
        }
    }

    public void SetForceFallDwon()
    {
        IsForceFallDwon = true;
    }

    /// <summary>
    /// Reaching FallDown ends the forced fall. Standing up refills base tenacity, additional
    /// tenacity up to its cap and the floating value before raising OnStandUpEvent.
    /// </summary>
    public void UpdateOnHurtState(ActorOnHurtState state, bool isStandUp)
    {
        OnHurtState = state;
        if (state == ActorOnHurtState.FallDown)
        {
            IsForceFallDwon = false;
        }
        if (isStandUp)
        {
            Tenacity = MaxTenacity;
            AdditionalTenacity = _maxAdditionalTenacity;
            FloatingValue = MaxFloatingValue;
            if (OnStandUpEvent != null)
            {
                OnStandUpEvent();
            }
        }
    }

    public ActorOnHurtState OnHurtState
    {
        get
        {
            return _onHurtState;
        }
        private set
        {
            if (_onHurtState == value)
            {
                return;
            }
            _onHurtState = value;
            if (OnHurtStateChangedEvent != null)
            {
                OnHurtStateChangedEvent(_onHurtState);
            }
        }
    }

    private string GetBaseFsmState()
    {
        return _baseFsm != null ? _baseFsm.ActiveStateName : string.Empty;
    }

    public bool IsInState(ActorBaseState state)
    {
        return CurState == state;
    }

    /// <summary>
    /// The previous state is recorded only when the value actually changes.
    /// </summary>
    public ActorBaseState CurState
    {
        get
        {
            return _curState;
        }
        private set
        {
            if (_curState == value)
            {
                return;
            }

            _preState = _curState;
            _curState = value;
            if (OnBaseStateChangedEvent != null)
            {
                OnBaseStateChangedEvent(_curState);
            }
        }
    }

    public ActorBaseState PreState
    {
        get
        {
            return _preState;
        }
    }

    public void OnBaseStateChanged(ActorBaseState state)
    {
        CurState = state;
    }

    /// <summary>
    /// This helper and the other animation helpers below call OnAnimatorMove first. Any pending
    /// state change is then handled, and its expired properties cleared, before the new property is
    /// set. Otherwise a later call would detect the change and clear the property just set.
    /// </summary>
    private void EnableTempInvicible()
    {
        OnAnimatorMove();
        IsAnimatorInvicible = true;
    }

    private void DisableTempInvicible()
    {
        IsAnimatorInvicible = false;
    }

    /// <summary>
    /// Only one temporary tenacity grant can be active; a second call is ignored until
    /// ClearTempTenacity runs. The amount raises both the additional-tenacity cap and the current
    /// value.
    /// </summary>
    private void SetTempTenacity(float tenacity)
    {
        OnAnimatorMove();
        if (_animatorTempTenacity > 0f)
        {
            return;
        }
        _animatorTempTenacity = tenacity;
        AddAdditionalTenacity(_animatorTempTenacity);
    }

    private void ClearTempTenacity()
    {
        RemoveAdditionalTenacity(_animatorTempTenacity);
        _animatorTempTenacity = 0f;
    }

    private void AddAttackInstance(string name)
    {
        OnAnimatorMove();
        if (_attackHandler != null)
        {
            _attackHandler.AddAttack(name);
        }
    }
    private void AddAttackInstanceV2(int id)
    {
        OnAnimatorMove();
        if (_attackHandler != null)
        {
            _attackHandler.AddAttack(id);
        }
    }

    private void RemoveAttackInstance(string name)
    {
        if (_attackHandler != null)
        {
            _attackHandler.RemoveAttack(name);
        }
    }
    private void RemoveAttackInstanceV2(int id)
    {
        if (_attackHandler != null)
        {
            _attackHandler.RemoveAttack(id);
        }
    }

    /// <summary>
    /// The time stop is global through LevelManager.ActorTimeStop. If it is already on, nothing is
    /// done and this actor does not own it. The owner's SpecialState ignores the global stop.
    /// </summary>
    private void EnableTimeStop()
    {
        if (Singleton<LevelManager>.Instance.ActorTimeStop)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Time stop is already enabled!"));
            }
            return;
        }
        OnAnimatorMove();
        if (_isTimeStopEnabled)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} is already enable time stop!", Id));
            }
            return;
        }
        _isTimeStopEnabled = true;
        if (_specialState != null)
        {
            _specialState.IgnoreGlobalTimeStop = true;
        }
        Singleton<LevelManager>.Instance.ActorTimeStop = true;
    }

    /// <summary>
    /// Only the actor that turned the time stop on can turn it off.
    /// </summary>
    private void DisableTimeStop()
    {
        if (!_isTimeStopEnabled)
        {
            return;
        }
        _isTimeStopEnabled = false;
        if (_specialState != null)
        {
            _specialState.IgnoreGlobalTimeStop = false;
        }
        Singleton<LevelManager>.Instance.ActorTimeStop = false;
    }

    public bool IsAnimationAtomic
    {
        get
        {
            return _isAnimationAtomic;
        }
        private set
        {
            if (_isAnimationAtomic == value)
            {
                return;
            }
            _isAnimationAtomic = value;
            if (OnAnimationAtomicChangedEvent != null)
            {
                OnAnimationAtomicChangedEvent(_isAnimationAtomic);
            }
        }
    }

    private void EnableAnimationAtomic()
    {
        OnAnimatorMove();
        IsAnimationAtomic = true;
    }

    private void DisableAnimationAtomic()
    {
        IsAnimationAtomic = false;
    }

    private void PlayEffect(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Normal);
        }
    }

    private void PlayEffectFollowed(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Followed);
        }
    }

    private void PlayEffectKeepOrientation(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffectKeepOrientation(name);
        }
    }

    private void PlayScreenEffect(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Screen);
        }
    }

    private void PlayScreenEffectFollowDir(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayScreenEffectByDir(name, true);
        }
    }

    /// <summary>
    /// Uses OnAnimatorMoveImpl, which compares the full-path hash and does not advance a pending
    /// idle sync. It passes the actor's Atk to the effect. The middle-effect variant below works
    /// the same way.
    /// </summary>
    private void PlayScreenEffectByAttack(string name)
    {
        OnAnimatorMoveImpl();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Screen, _attack.Atk);
        }
    }

    private void PlayMiddleEffectByAttack(string name)
    {
        OnAnimatorMoveImpl();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Middle, _attack.Atk);
        }
    }

    /// <summary>
    /// On a new state it stores the hash, clears the expired properties and raises
    /// OnAnimatorStateChangedEvent with the new hash.
    /// </summary>
    private void OnAnimatorMoveImpl()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        int stateNameHash = stateInfo.fullPathHash;
        if (stateNameHash != _curAnimatorStateNameHash)
        {
            _curAnimatorStateNameHash = stateNameHash;
            ClearExpiredAttackProperty();
            if (OnAnimatorStateChangedEvent != null)
            {
                OnAnimatorStateChangedEvent(stateNameHash);
            }
        }
    }

    /// <summary>
    /// Unity calls this when the animator updates, and the helpers above also call it. It compares
    /// the short name hash, clears properties when the state changes, and then advances any pending
    /// idle sync.
    /// </summary>
    private void OnAnimatorMove()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        int stateNameHash = stateInfo.nameHash;
        if (stateNameHash != _curAnimatorStateNameHash)
        {
            _curAnimatorStateNameHash = stateNameHash;
            ClearExpiredAttackProperty();
            if (OnAnimatorStateChangedEvent != null)
            {
                OnAnimatorStateChangedEvent(stateNameHash);
            }
        }
        if (_syncToIdleDelay != INVALID_SYNC_TO_IDLE_DELAY)
        {
            OnFinishSyncAnimatorToIdleState();
        }
    }

    /// <summary>
    /// Turns off the skill and attack parameters, plays the idle state from its start and arms a
    /// one-call delay. That gives the animator a chance to report the new state before
    /// OnFinishSyncAnimatorToIdleState checks it.
    /// </summary>
    private void ForceSyncAnimatorToIdleState()
    {
        ActorAnimatorHash hash = Singleton<ActorResourceManager>.Instance.ActorAnimatorHash;
        _animator.SetBool(hash.skillAttackParamHash, false);
        _animator.SetBool(hash.skillAttackP2ParamHash, false);
        _animator.SetInteger(hash.attackIdParamHash, 0);
        _animator.Play(hash.idleStateHash, 0, 0f);
        _syncToIdleDelay = 1;
    }

    /// <summary>
    /// The first call after arming only counts the delay down. Later calls wait until the stored
    /// hash equals the idle hash, then clear the sync, drop expired properties and deactivate the
    /// GameObject, which triggers OnDisable.
    /// </summary>
    private void OnFinishSyncAnimatorToIdleState()
    {
        if (_syncToIdleDelay > 0)
        {
            _syncToIdleDelay--;
            return;
        }
        if (_curAnimatorStateNameHash != Singleton<ActorResourceManager>.Instance.ActorAnimatorHash.idleStateHash)
        {
            return;
        }
        _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;
        ClearExpiredAttackProperty();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops everything tied to the animation state that just ended: queued attacks, animator
    /// invincibility, temporary tenacity, this actor's time stop and the atomic flag.
    /// </summary>
    private void ClearExpiredAttackProperty()
    {
        if (_attackHandler != null)
        {
            _attackHandler.ClearAttack();
        }
        DisableTempInvicible();
        ClearTempTenacity();
        DisableTimeStop();
        DisableAnimationAtomic();
    }

    private void AnimationEventLog(string e)
    {
    }

    /// <summary>
    /// Passes the actor's camp, its form type and the skill id to listeners. _attack must be set.
    /// </summary>
    public void OnTriggerBuff(int passiveSkillId, bool isAdd)
    {
        if (OnTriggerBuffEvent != null)
        {
            OnTriggerBuffEvent(_attack.Camp, _formType, passiveSkillId, isAdd);
        }
    }

    /// <summary>
    /// Always empty, so the unbeatable log shows no name.
    /// </summary>
    public string ActorName
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Basic shares the value 0 with Default.
    /// </summary>
    public enum HpChangeMiscType
    {
        Default = 0,
        CritHurt = 1,
        SoulPressHurt = 2,
        SkeletonHurt = 3,
        Basic = Default,
    }

}
