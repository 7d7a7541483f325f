/*
 * Tracks every target that one active attack has touched, so per-target hit limits can be
 * enforced. AttackInstance keeps the owning AttackHandler, the AttackBlock and a list of
 * AttackSubInstance records taken from BattleObjectPool. Init must run before OnAttack, and
 * Release returns each record to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-target record of how many times this attack has hit the target and the unscaled time of the
/// last hit; Release resets it so the pool can reuse it.
/// </summary>
public class AttackSubInstance {
    public Transform sufferer;
    public BaseAttackState suffererAttackState;
    public int attackCount;
    public float lastAttackTime;

    public void Init(Transform sufferer, BaseAttackState suffererAttackState) {
        this.sufferer = sufferer;
        this.suffererAttackState = suffererAttackState;
    }

    public void Release() {
        sufferer = null;
        suffererAttackState = null;
        attackCount = 0;
        lastAttackTime = 0.0f;
    }
}

public class AttackInstance {
    private List<AttackSubInstance> _attackInstances = new List<AttackSubInstance>();
    AttackHandler _attackHandler;
    AttackBlock _attackBlock;

    public AttackBlock Attack {
        get { return _attackBlock; }
    }

    public void Init(AttackHandler attackHandler, AttackBlock attackBlock) {
        _attackHandler = attackHandler;
        _attackBlock = attackBlock;
    }

    /// <summary>
    /// release all handled AttackSubInstances.
    /// </summary>
    public void Release() {
        _attackHandler = null;
        _attackBlock = null;

        BattleObjectPool bop = BattleObjectPool.Instance;
        for (int i = 0, imax = _attackInstances.Count; i < imax; ++i) {
            bop.ReleaseAttackSubInstance(_attackInstances[i]);
        }
        _attackInstances.Clear();
    }

    /// <summary>
    /// Filters by detection layer, finds or creates the target's record, and hits only if the
    /// attacker is allowed to attack the target's attack state. A target with no BaseAttackState,
    /// found neither through LevelManager nor on its transform, is ignored and gets no record.
    /// </summary>
    public void OnAttack(int sourceLayer, Transform hitTransform, Transform hurtTransform, Transform suffererTrans) {
        // For example, sourceLayer 1 tests the bit with value 2: a mask of 1 skips the hit and a
        // mask of -1 lets it through.
        if ((_attackBlock.detectionLayerMask & 1 << sourceLayer) == 0) {
            return;
        }
        // get attack instance, if we can't find instance, we will add a new one.
        AttackSubInstance attackInstance = FindAttackInstance(suffererTrans);
        if (attackInstance == null) {
            ActorBasicState actorBasicState = Singleton<LevelManager>.Instance.GetActorByTransform(suffererTrans);
            BaseAttackState bas = (actorBasicState != null) ? actorBasicState.Attack : suffererTrans.GetComponent<BaseAttackState>();
            if (bas == null) {
                return;
            }
            attackInstance = BattleObjectPool.Instance.AcquireAttackSubInstance(suffererTrans, bas);
            _attackInstances.Add(attackInstance);
        }

        if (_attackHandler.Attacker.CanAttack(attackInstance.suffererAttackState)) {
            OnAttack(attackInstance, hitTransform, hurtTransform);
        }
    }

    private AttackSubInstance FindAttackInstance(Transform sufferer) {
        for (int i = _attackInstances.Count, j = 0; j < i; ++j) {
            if (_attackInstances[j].sufferer == sufferer) {
                return _attackInstances[j];
            }
        }
        return null;
    }

    /// <summary>
    /// Checks the hit count and the interval, then applies the hurt. The counters only move when
    /// OnHurt reports a hit, so a rejected hurt does not use up maxHitCount.
    /// </summary>
    private void OnAttack(AttackSubInstance attackInstance, Transform hitTransform, Transform hurtTransform) {
        // max hit count
        if (attackInstance.attackCount >= _attackBlock.maxHitCount) {
            return;
        }

        BaseAttackState attackerAttackState = _attackHandler.Attacker;

        // check interval
        float atkIntervalWithScale = (Time.unscaledTime - attackInstance.lastAttackTime) *
                                     attackerAttackState.AtkSpeed;
        // Elapsed unscaled time is multiplied by attack speed, so faster attackers hit again
        // sooner: 0.06 s at AtkSpeed 2 counts as 0.12 and passes a 0.1 minimum. lastAttackTime
        // starts at 0.
        if (atkIntervalWithScale < _attackBlock.minHitInterval) {
            return;
        }

        // check onHurt event
        bool hurt = attackInstance.suffererAttackState.OnHurt(
            attackerAttackState, 
            _attackHandler.Orienter.IsFacingRight,
            _attackBlock, hitTransform.position, hurtTransform.position);
        // OnHit is told whether the block is a trigger hit or a physics hit; then the target's
        // count and last-hit time are updated.
        if (hurt) {
            // attacker
            attackerAttackState.OnHit(attackInstance.suffererAttackState, _attackBlock,
                                       _attackBlock.isTrigger ? HitType.Trigger : HitType.Physics);
            attackInstance.attackCount++;
            attackInstance.lastAttackTime = Time.unscaledTime;

            IchigoTrialEffectDamage(hitTransform);
        }
    }

    /// <summary>
    /// Runs only when the battle system type is IchigoTrial; it passes the hit transform to the
    /// scene's IchigoTrialBallManager.
    /// </summary>
    private void IchigoTrialEffectDamage(Transform hitTransform) {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm.Battle.CurBattleSystemType == BattleSystemType.IchigoTrial) {
            SceneSingleton<IchigoTrialBallManager>.Instance.EffectDamage(hitTransform);
        }
    }
}
