using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger certain event when the player state changed to the certain state
/// </summary>
public class ActorBaseStateTrigger : MonoBehaviour
{
    /// <summary>
    /// The state to watch, can't be null
    /// </summary>
    public ActorBaseState requestState;

    /// <summary>
    /// The attack skill id (zero will ignore the skill id when comparing)
    /// Only avalible for state SkillAttack
    /// </summary>
    public int skillId = 0;

    /// <summary>
    /// State matched event
    /// </summary>
    public List<EventDelegate> StateMatchEvent;

    /// <summary>
    /// Defines the event type for the onStateMatch event
    /// If true, the StateMatchEvent is executed when the state is left, otherwise when it is entered
    /// </summary>
    public bool _exitTrigger = true;

    private ActorBasicState _player;
    private ActorAttackState _attack;
    private bool _isInState = false;

    #region MonoBehaviour

    void Awake()
    {
        // Subscribed for the component's whole lifetime so the player can be bound when the level
        // starts, even if no main player existed when OnEnable first ran.
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
    }

    void OnLevelStart()
    {
        // OnEnable is called directly here, so binding to the player happens whether the level
        // start comes before or after enabling.
        if (isActiveAndEnabled)
            OnEnable();
    }

    void OnEnable()
    {
        // Guard against binding twice, since OnEnable can run from Unity and again from
        // OnLevelStart.
        if (_player != null)
        {
            return;
        }
        _player = Singleton<LevelManager>.Instance.MainPlayer;
        if (_player != null)
        {
            _attack = _player.GetComponent<ActorAttackState>();
            _player.OnBaseStateChangedEvent += OnBaseStateChanged;
        }
    }

    void OnDisable()
    {
        if (_player != null)
        {
            _player.OnBaseStateChangedEvent -= OnBaseStateChanged;
            _player = null;
        }
        _attack = null;
    }

    void OnDestroy()
    {
        // Drops the player subscription first. The LevelManager instance may already be gone
        // during shutdown, hence the null check.
        OnDisable();
        var instance = Singleton<LevelManager>.Instance;
        if (instance != null)
        {
            instance.LevelStartEvent -= OnLevelStart;
        }
    }

    #endregion

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    private void OnBaseStateChanged(ActorBaseState state)
    {
        if (state == requestState)
        {
            // The skill id is only compared for SkillAttack, and a skillId of zero accepts any
            // skill.
            if (requestState == ActorBaseState.SkillAttack && skillId != 0 && skillId != _attack.CurSkillId)
                return; // not in skill state, return;

            if (_exitTrigger == false)
            {
                OnStateMatch();
            }
            else
            {
                // In exit mode nothing fires on entry. The flag only records that the watched
                // state was reached.
                _isInState = true;
            }
        }
        else if (_isInState)
        {
            // Fires once on the first change to any other state, then clears the flag so the next
            // exit needs a fresh entry.
            _isInState = false;
            OnStateMatch();
        }
    }

    private void OnStateMatch()
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Actor state trigger: {0}, at: {1}", requestState, Time.unscaledTime));
        }

        EventDelegate.Execute(StateMatchEvent);
    }
}
