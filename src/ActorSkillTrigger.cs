/*
 * Runs the ActorSkillEvent list when the watched actor casts a matching skill. The Attack property
 * owns the subscription to the actor's ActorAttackState cast event: assigning a component moves
 * the handler from the old one to the new one, and assigning null only detaches it. OnEnable binds
 * to the main player or the first boss. While the component is active, the level manager's
 * player-spawn and boss-appear events can rebind it later, and OnDisable clears the binding.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player or boss skill execute trigger
/// </summary>
public class ActorSkillTrigger : MonoBehaviour
{
    [Tooltip("Is player")]
    public bool isPlayer = false;

    /// <summary>
    /// The skill id
    /// </summary>
    public int skillId = 0;

    /// <summary>
    /// Skill execute event
    /// </summary>
    public List<EventDelegate> ActorSkillEvent;

    #region MonoBehaviour

    private ActorAttackState _attack;

    private ActorAttackState Attack
    {
        get
        {
            return _attack;
        }
        set
        {
            // Reassigning the same component returns early, so the handler is never added to it
            // twice.
            if (_attack == value)
            {
                return;
            }
            if (_attack != null)
            {
                _attack.OnCastSkillEvent -= OnCastSkill;
            }
            _attack = value;
            if (_attack != null)
            {
                _attack.OnCastSkillEvent += OnCastSkill;
            }
        }
    }

    /// <summary>
    /// Enable this trigger.
    /// </summary>
    public void Enable()
    {
        enabled = true;
    }

    /// <summary>
    /// Disable this trigger
    /// </summary>
    public void Disable()
    {
        enabled = false;
    }

    /// <summary>
    /// Awake reads the level manager singleton without a null check; the two subscriptions made
    /// here are removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        var instance = Singleton<LevelManager>.Instance;
        instance.PlayerSpawnEvent += OnPlayerSpawn;
        instance.BossAppearEvent += OnBossAppear;
    }

    void OnEnable()
    {
        if (isPlayer)
        {
            ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
            if (mainPlayer != null)
            {
                Attack = mainPlayer.Attack;
            }
        }
        else
        {
            var bossList = Singleton<LevelManager>.Instance.BossList;
            if (bossList.Count > 0)
            {
                Attack = bossList[0].Attack;
            }
        }
    }

    void OnDisable()
    {
        Attack = null;
    }

    void OnDestroy()
    {
        var instance = Singleton<LevelManager>.Instance;
        if (instance != null)
        {
            instance.PlayerSpawnEvent -= OnPlayerSpawn;
            instance.BossAppearEvent -= OnBossAppear;
        }
    }

    void OnPlayerSpawn(ActorBasicState actor)
    {
        if (isPlayer == false || !isActiveAndEnabled)
            return;
        // A newly spawned player replaces the current binding, and the setter unhooks the previous
        // attack component first.
        Attack = actor.Attack;
    }

    void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        // Only a boss appearing (isAppear true) rebinds; a boss leaving keeps the current binding.
        if (isPlayer || isAppear == false || !isActiveAndEnabled)
            return;
        Attack = actor.Attack;
    }

    #endregion

    void OnCastSkill(int id)
    {
        // A skillId of zero matches every cast. For example, skillId 5 ignores a cast of id 3.
        if (skillId != 0 && skillId != id)
            return;

        if (Global.LOG)
        {
            Debug.Log(string.Format("Actor Skill trigger, skill: {0}, at: {1}", skillId, Time.unscaledTime));
        }

        EventDelegate.Execute(ActorSkillEvent);
    }
}
