/*
 * Keeps an effect's Animator in step with the actor of the current attack: it takes the actor's
 * base speed, and speed 0 during a global time stop. Optionally it hides the effect when the
 * actor's animator changes state. OnEnable picks the actor from the resource manager's current
 * attack, and the Actor setter moves every subscription to it and applies the current state at
 * once; OnDisable detaches it again.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ActorEffect : MonoBehaviour
{
    #region Public properties
    public bool disableOnActorAnimatorStateChange;
    #endregion

    #region Private fields
    private ActorBasicState _actor;
    private Animator _animator;
    private bool _isTimeStoped;
    #endregion

    #region Private properties
    private ActorBasicState Actor
    {
        set
        {
            // Assigning the same actor again changes nothing, so handlers are never attached
            // twice.
            if (_actor == value)
            {
                return;
            }

            if (_actor != null)
            {
                LevelManager levelManager = Singleton<LevelManager>.Instance;

                // The level manager is null-checked only when unsubscribing, but dereferenced
                // unchecked when subscribing below.
                if (levelManager != null)
                {
                    levelManager.TimeStopEvent -= OnGlobalTimeStop;
                }

                _actor.OnBaseSpeedChangedEvent -= OnSlowTime;
                if (disableOnActorAnimatorStateChange)
                {
                    _actor.OnAnimatorStateChangedEvent -= OnAnimatorStateChanged;
                }
            }

            _actor = value;
            if (_actor != null)
            {
                LevelManager levelManager = Singleton<LevelManager>.Instance;
                levelManager.TimeStopEvent += OnGlobalTimeStop;

                _actor.OnBaseSpeedChangedEvent += OnSlowTime;
                if (disableOnActorAnimatorStateChange)
                {
                    _actor.OnAnimatorStateChangedEvent += OnAnimatorStateChanged;
                }

                // Applies the time-stop and speed state already in effect, so a freshly enabled
                // effect does not wait for the next change.
                OnGlobalTimeStop(levelManager.ActorTimeStop);
                OnSlowTime();
            }
        }
    }
    #endregion

    #region Unity event
    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        ActorResourceManager actorResourceManager = Singleton<ActorResourceManager>.Instance;
        // Matches the animator's clock to whether the resource manager ignores time scale.
        _animator.updateMode = actorResourceManager.IsIgnoreTimeScale ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;

        ActorAttackState attack = actorResourceManager.CurAttack;
        Actor = attack != null ? attack.Actor : null;
    }

    void OnDisable()
    {
        Actor = null;
    }
    #endregion

    #region Event handlers
    private void OnSlowTime()
    {
        UpdteAnimatorSpeed();
    }

    private void OnGlobalTimeStop(bool isTimeStoped)
    {
        // Actors that ignore global time stops keep their effect's stored flag unchanged.
        if (_actor.SpecialState.IgnoreGlobalTimeStop)
        {
            return;
        }

        _isTimeStoped = isTimeStoped;
        UpdteAnimatorSpeed();
    }

    private void UpdteAnimatorSpeed()
    {
        // A stopped time freezes the animation; otherwise it plays at the actor's base speed.
        _animator.speed = _isTimeStoped ? 0 : _actor.BaseSpeed;
    }

    private void OnAnimatorStateChanged(int stateNameHash)
    {
        // Any animator state change of the actor hides this effect. It runs only when subscribed,
        // that is when disableOnActorAnimatorStateChange was set at attach time.
        gameObject.SetActive(false);
    }
    #endregion
}
