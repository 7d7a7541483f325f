/*
 * Holds an actor's special states (hold, freeze, stun, pause, time stop) and its speed multiplier,
 * and applies them to the Rigidbody2D and Animator. LevelManager events for global time stop,
 * actor pause and scene pause arrive through handlers subscribed in OnEnable, and local setters
 * sit alongside them. Hold and global time stop both feed OnTimeStop, which makes the body
 * kinematic and saves or restores its velocity. The animator speed is recomputed whenever hold,
 * freeze, time stop or speed changes. Each setter ignores a repeated value, so its event fires
 * only on a real transition, and OnDisable releases hold, freeze, stun and time stop so listeners
 * hear the release.
 */
using UnityEngine;

/// <summary>
/// 特殊状态: 禁锢 冰冻 时间暂停
/// </summary>
[RequireComponent(typeof(Animator), typeof(Rigidbody2D), typeof(ActorBasicState))]
public class ActorSpecialState : MonoBehaviour
{
    /// <summary>
    /// Values are single bits so several states can be combined into a mask, with None as the empty
    /// mask.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// 禁锢
        /// </summary>
        Hold = 1 << 0,
        /// <summary>
        /// 冰冻
        /// </summary>
        Freeze = 1 << 1,
        /// <summary>
        /// 眩晕
        /// </summary>
        Stun = 1 << 2,
        /// <summary>
        /// 燃烧
        /// </summary>
        Burn = 1 << 3,
        /// <summary>
        /// 中毒
        /// </summary>
        Poisoning = 1 << 4,

        /// <summary>
        /// 减速
        /// </summary>
        SlowDown = 1 << 5,
        None = 0,
    }

    /// <summary>
    /// Animator speed used while a global time stop is active and neither hold nor freeze is set;
    /// at 0 the animation halts.
    /// </summary>
    public const float GLOBAL_TIME_STOP_ANIMATION_SPEED = 0.0f;

    private Animator _animator;
    private Rigidbody2D _rigidbody2d;
    private ActorBasicState _actor;

    /// <summary>
    /// Actor 状态
    /// </summary>
    private bool _isPaused;
    /// <summary>
    /// 冻结时间状态
    /// </summary>
    private bool _isTimeStoped;

    /// <summary>
    /// 禁锢状态：被禁锢时只可移动旋转，不可使用技能
    /// </summary>
    private bool _isHold;

    /// <summary>
    /// 全局暂停时间
    /// </summary>
    private bool _isGlobalTimeStoped;

    /// <summary>
    /// 无视全局暂停时间
    /// </summary>
    private bool _ignoreGlobalTimeStop;
    
    /// <summary>
    /// Actor 冻结状态
    /// </summary>
    private bool _isFreezed;
    /// <summary>
    /// 眩晕状态，不可移动、使用技能
    /// </summary>
    private bool _isStun;
    /// <summary>
    /// 麻痹状态
    /// </summary>
    private bool _isDebar;
    private bool _isFixed;
    /// <summary>
    /// 受伤可回复生命值
    /// </summary>
    private bool _isEnbaleHurtRecoverHp;

    /// <summary>
    /// Multiplier where 1 is normal; below 1 reads as slowed, above 1 as sped up. It is copied to
    /// ActorBasicState.BaseSpeed and drives the animator speed.
    /// </summary>
    private float _speed = 1f;

    private bool _isNegativeBuffEnable;

    /// <summary>
    /// Captured when time stop begins and written back when it ends, because the body is kinematic
    /// and asleep in between.
    /// </summary>
    private Vector2 _oldVelocity;

    private bool _isFobidResetAttribute = true;

    public event Callback<bool> OnTimeStopEvent;

  public event Callback<bool> OnFreezeEvent;

  public event Callback<bool> OnStunEvent;

  public event Callback<float> OnSpeedChanged;

  public event Callback<bool> OnActorPauseEvent;

  public event Callback<bool> OnScenePauseEvent;

    public bool IsNegativeBuffEnable
    {
        get { return _isNegativeBuffEnable; }
        set { _isNegativeBuffEnable = value; }
    }

    private void Awake()
    {
        _rigidbody2d = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();

        _actor = GetComponent<ActorBasicState>();
    }

    private void OnEnable()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.TimeStopEvent += OnGlobalTimeStop;
        levelMgr.ActorPauseEvent += OnGlobalActorPause;
        levelMgr.ScenePauseEvent += OnScenePause;

        // Fields are assigned directly rather than through the setters, so enabling raises no
        // events.
        _isPaused = false;
        _isTimeStoped = false;
        _isHold = false;
        _isGlobalTimeStoped = false;
        _ignoreGlobalTimeStop = false;
        _isNegativeBuffEnable = false;
        _isFobidResetAttribute = false;
        _isEnbaleHurtRecoverHp = false;
        _isFreezed = false;
        _isStun = false;

        _speed = 1f;
    }

    private void OnDisable()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.TimeStopEvent -= OnGlobalTimeStop;
            levelMgr.ActorPauseEvent -= OnGlobalActorPause;
            levelMgr.ScenePauseEvent -= OnScenePause;
        }

        // Gravity goes back to 1 whatever SetGravityScale last set.
        _rigidbody2d.gravityScale = 1;

        // If hold is still on, OnTimeStop keeps the time stop here, and SetHold(false) below ends
        // it and restores velocity.
        if (_isGlobalTimeStoped)
        {
            _isGlobalTimeStoped = false;
            OnTimeStop();
        }

        _ignoreGlobalTimeStop = false;
        _isNegativeBuffEnable = false;
        // Goes through the setter so BaseSpeed, the animator and OnSpeedChanged all see the reset.
        Speed = 1f;

        SetHold(false);
        SetFreeze(false);
        SetStun(false);
    }

  public bool IsEnbaleHurtRecoverHp
  {
    get { return _isEnbaleHurtRecoverHp; }
    set { _isEnbaleHurtRecoverHp = value; }
  }

    public void SetGravityScale(float scale)
    {
        _rigidbody2d.gravityScale = scale;
    }

    /// <summary>
    /// Ignored while inactive or while _ignoreGlobalTimeStop is set; otherwise the combined time
    /// stop is recomputed, so a hold keeps physics stopped even after the global stop ends.
    /// </summary>
    private void OnGlobalTimeStop(bool enable)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (_ignoreGlobalTimeStop)
        {
            return;
        }

        if (_isGlobalTimeStoped == enable)
        {
            return;
        }

        _isGlobalTimeStoped = enable;
        OnTimeStop();
    }

    /// <summary>
    /// Forwards only the pause flag; isShowPausePanel is not passed on.
    /// </summary>
    private void OnScenePause(bool enable, bool isShowPausePanel)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (OnScenePauseEvent != null)
        {
            OnScenePauseEvent(enable);
        }
    }

    /// <summary>
    /// A global pause is always forwarded, but a global resume is forwarded only when this actor is
    /// not paused locally, so a local pause outlasts it.
    /// </summary>
    private void OnGlobalActorPause(bool isPaused)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isPaused)
        {
            if (OnActorPauseEvent != null)
            {
                OnActorPauseEvent(isPaused);
            }

            return;
        }

        if (!_isPaused && !isPaused)
        {
            if (OnActorPauseEvent != null)
            {
                OnActorPauseEvent(isPaused);
            }
        }
    }

    /// <summary>
    /// Mirror of the global handler: a local pause is forwarded, and a local resume only when
    /// LevelManager.IsActorPaused is false. Example: the level is paused, then SetPause(true) and
    /// SetPause(false) give no resume event; the later global resume reaches listeners because
    /// _isPaused is false by then.
    /// </summary>
    public void SetPause(bool isPaused)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (_isPaused == isPaused)
        {
            return;
        }

        _isPaused = isPaused;

        bool isGlobalPaused = Singleton<LevelManager>.Instance.IsActorPaused;

        if (_isPaused)
        {
            if (OnActorPauseEvent != null)
            {
                OnActorPauseEvent(_isPaused);
            }

            return;
        }

        if (!_isPaused && !isGlobalPaused)
        {
            if (OnActorPauseEvent != null)
            {
                OnActorPauseEvent(_isPaused);
            }
        }
    }

    public bool IsDebar
    {
        get { return _isDebar; }
        set { _isDebar = value; }
    }

    public bool IsFixed
    {
        get { return _isFixed; }
        set { _isFixed = value; }
    }

    public bool IsFobidResetAttribute
    {
        get { return _isFobidResetAttribute; }
        set { _isFobidResetAttribute = value; }
    }


    #region State

    /// <summary>
    /// Actor是否暂停
    /// </summary>
    public bool IsPaused { get { return _isPaused; } }

    /// <summary>
    /// True while hold or global time stop is active; set only in OnTimeStop.
    /// </summary>
    public bool IsTimeStoped { get { return _isTimeStoped; } }

    public bool IgnoreGlobalTimeStop
    {
        get { return _ignoreGlobalTimeStop; }
        set { _ignoreGlobalTimeStop = value; }
    }

    /// <summary>
    /// 是否处于全局时间暂停
    /// </summary>
    public bool IsGlobalTimeStoped { get { return _isGlobalTimeStoped; } }

    /// <summary>
    /// 获取当前是否有特殊状态
    /// </summary>
    public bool IsTrapped { get { return _isHold || _isFreezed || _isStun; } }

    /// <summary>
    /// 获取当前是否被禁锢
    /// </summary>
    public bool IsHold { get { return _isHold; } }

    /// <summary>
    /// 获取当前是否被冻结
    /// </summary>
    public bool IsFreezed { get { return _isFreezed; } }

    public bool IsStun { get { return _isStun; } }

    /// <summary>
    /// 获取当前是否处于减速状态
    /// </summary>
    public bool IsSlowDown { get { return _speed < 1f; } }

    public bool IsSpeedUp { get { return _speed > 1f; } }

    /// <summary>
    /// 获取当前动画是否停止
    /// </summary>
    private bool IsAnimatorStop { get { return IsHold || IsFreezed; } }

    #endregion

    #region ActorSpeed

    /// <summary>
    /// Changes BaseSpeed and raises OnSpeedChanged even while hold or freeze keeps the animator at
    /// 0. Example: held with Speed set to 0.5, the animator stays 0; after release it plays at 0.5.
    /// </summary>
    public float Speed
    {
        get { return _speed; }
        set
        {
            if (_speed == value)
            {
                return;
            }

            _speed = value;
            _actor.BaseSpeed = _speed;

            UpdteAnimatorSpeed();

            if (OnSpeedChanged != null)
            {
                OnSpeedChanged(_speed);
            }
        }
    }

    #endregion

    #region States

    /// <summary>
    /// Stun only flips the flag and raises its event; it does not touch the animator or the body.
    /// </summary>
    public void SetStun(bool enable)
    {
        if (_isStun == enable)
        {
            return;
        }

        _isStun = enable;

        if (OnStunEvent != null)
        {
            OnStunEvent(_isStun);
        }
    }

    /// <summary>
    /// 设置角色是否冻结
    /// </summary>
    public void SetFreeze(bool enable)
    {
        if (_isFreezed == enable)
        {
            return;
        }

        // Freeze stops the animation through UpdteAnimatorSpeed but leaves physics running, unlike
        // hold.
        _isFreezed = enable;

        UpdteAnimatorSpeed();

        if (OnFreezeEvent != null)
        {
            OnFreezeEvent(_isFreezed);
        }
    }

    /// <summary>
    /// 是否禁锢
    /// </summary>
    public void SetHold(bool enable)
    {
        if (_isHold == enable)
        {
            return;
        }

        _isHold = enable;

        // Hold is routed through the time-stop path, so it also freezes the rigidbody.
        OnTimeStop();
    }

    /// <summary>
    /// 禁止使用技能，暂停时间
    /// </summary>
    private void OnTimeStop()
    {
        // Time stop is the OR of hold and global stop. Example: with the global stop on, adding
        // hold changes nothing; removing hold keeps the stop; velocity comes back only when both
        // are off.
        bool enable = _isHold || _isGlobalTimeStoped;
        if (_isTimeStoped == enable)
        {
            return;
        }
        _isTimeStoped = enable;

        if (_isTimeStoped)
        {
            // Velocity is read before the body turns kinematic so the value can be restored later.
            _oldVelocity = _rigidbody2d.velocity;
            _rigidbody2d.isKinematic = true;
            _rigidbody2d.Sleep();
        }
        else
        {
            // Velocity is restored, then the body is made dynamic and woken so it resumes moving
            // as before.
            _rigidbody2d.velocity = _oldVelocity;
            _rigidbody2d.isKinematic = false;
            _rigidbody2d.WakeUp();
        }

        UpdteAnimatorSpeed();

        if (OnTimeStopEvent != null)
        {
            OnTimeStopEvent(_isTimeStoped);
        }
    }

    /// <summary>
    /// 动画播放速度更新
    /// </summary>
    private void UpdteAnimatorSpeed()
    {
        // Priority order: hold or freeze gives 0; otherwise a global time stop gives the constant;
        // otherwise _speed. Example: speed 1.5 during a global stop gives 0, and 1.5 again once it
        // ends.
        _animator.speed = IsAnimatorStop ? 0 : (IsGlobalTimeStoped ? GLOBAL_TIME_STOP_ANIMATION_SPEED : _speed);
    }

    #endregion
}
