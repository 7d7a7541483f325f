/*
 * A lazily created single instance holds pools of attack, attack-sub and skill instance objects.
 * Acquiring takes a pooled object and initialises it with the caller's data, and releasing hands
 * it back to its pool.
 */
using UnityEngine;
using UnityEngine.Events;

public class BattleObjectPool
{
    private static BattleObjectPool _instance;

    /// <summary>
    /// Attack and attack-sub objects have their own Release called when they return to the pool.
    /// </summary>
    private ObjectPool<AttackInstance> _attackInstancePool = new ObjectPool<AttackInstance>(null, delegate (AttackInstance l) { l.Release(); });

    private ObjectPool<AttackSubInstance> _attackSubInstancePool = new ObjectPool<AttackSubInstance>(null, delegate (AttackSubInstance l) { l.Release(); });
    /// <summary>
    /// The skill pool has no callbacks and is exposed directly, so callers get, set up and release
    /// skill instances themselves.
    /// </summary>
    private ObjectPool<SkillInstance> _skillInstancePool = new ObjectPool<SkillInstance>(null, null);

    public static BattleObjectPool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BattleObjectPool();
            }
            return _instance;
        }
    }

    public ObjectPool<SkillInstance> SkillInstancePool
    {
        get { return _skillInstancePool; }
    }

    public AttackInstance AcquireAttackInstance(AttackHandler attackHandler, AttackBlock attackBlock)
    {
        AttackInstance instance = _attackInstancePool.Get();
        instance.Init(attackHandler, attackBlock);
        return instance;
    }

    public void ReleaseAttackInstance(AttackInstance instance)
    {
        _attackInstancePool.Release(instance);
    }

    public AttackSubInstance AcquireAttackSubInstance(Transform sufferer, BaseAttackState suffererAttackState)
    {
        AttackSubInstance instance = _attackSubInstancePool.Get();
        instance.Init(sufferer, suffererAttackState);
        return instance;
    }

    public void ReleaseAttackSubInstance(AttackSubInstance instance)
    {
        _attackSubInstancePool.Release(instance);
    }
}
