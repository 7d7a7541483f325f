/*
 * Routes hits from child attack collision detectors to the attacks currently active on this actor.
 * Awake caches the required BaseAttackState and ActorOrienter, then finds every
 * AttackCollisionDetector under this transform and subscribes to its enter, stay and exit events.
 * OnDestroy searches again and unsubscribes. Attacks are added or removed by database id or by a
 * "zone.name" string. Each attack is wrapped in a pooled AttackInstance keyed by id16, so any id16
 * is active at most once. On enter or stay, the hit goes to every active instance in list order,
 * with its layer shifted by the attacker's offset.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BaseAttackState))]
[RequireComponent(typeof(ActorOrienter))]
public class AttackHandler : MonoBehaviour
{
    private BaseAttackState _attacker;
    private ActorOrienter _orienter;

    /// <summary>
    /// Filled by ComponentUtil.FindComponentInChildren, which takes it by ref and so may fill or
    /// replace it. Unsubscribing uses whatever detectors exist under this transform when the
    /// component is destroyed.
    /// </summary>
    private List<AttackCollisionDetector> _detectors = new List<AttackCollisionDetector>();
    /// <summary>
    /// Active attacks, at most one per id16. Instances are acquired from and released back to
    /// BattleObjectPool.
    /// </summary>
    private List<AttackInstance> _attackInstanceList = new List<AttackInstance>();

    #region 接口

    public BaseAttackState Attacker
    {
        get { return _attacker; }
    }

    public ActorOrienter Orienter
    {
        get { return _orienter; }
    }

    #endregion

    #region UnityInterface

    protected void Awake()
    {
        _attacker = GetComponent<BaseAttackState>();
        _orienter = GetComponent<ActorOrienter>();

        SubscribeEvent();
    }

    protected void OnDestroy()
    {
        UnsubscribeEvent();
    }
    
    #endregion
    
    #region 功能

    private void SubscribeEvent()
    {
        ComponentUtil.FindComponentInChildren(transform, ref _detectors);
        for (int i = 0; i < _detectors.Count; ++i)
        {
            AttackCollisionDetector detector = _detectors[i];
            detector.onCollisionEnter += OnAttackEnter;
            detector.onCollisionStay += OnAttackStay;
            detector.onCollisionExit += OnAttackExit;
        }
    }

    private void UnsubscribeEvent()
    {
        ComponentUtil.FindComponentInChildren(transform, ref _detectors);
        for (int i = 0; i < _detectors.Count; ++i)
        {
            AttackCollisionDetector detector = _detectors[i];
            detector.onCollisionEnter -= OnAttackEnter;
            detector.onCollisionStay -= OnAttackStay;
            detector.onCollisionExit -= OnAttackExit;
        }
    }

    private void AddAttackInternal(AttackBlock attack)
    {
        // Duplicate guard: adding an id16 that is already active keeps the existing instance and
        // only logs a warning when Global.DEBUG is set.
        if (GetAttackInstanceIndex(attack.id16) != -1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Attack id:{0}, name:{1} was already added!", attack.id16, attack.name));
            }
            return;
        }

        _attackInstanceList.Add(BattleObjectPool.Instance.AcquireAttackInstance(this, attack));
    }

    /// <summary>
    /// Linear search by id16 that returns -1 when nothing matches. Both add and remove test for
    /// that -1.
    /// </summary>
    private int GetAttackInstanceIndex(int id)
    {
        for (int i = 0; i < _attackInstanceList.Count; ++i)
        {
            if (_attackInstanceList[i].Attack.id16 == id)
            {
                return i;
            }
        }
        return -1;
    }

    private void RemoveAttackInternal(int id)
    {
        int index = GetAttackInstanceIndex(id);
        if (index == -1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Attack {0} is not running!", id));
            }
            return;
        }

        // Releases to the pool before RemoveAt, while the index still points at this instance.
        BattleObjectPool.Instance.ReleaseAttackInstance(_attackInstanceList[index]);
        _attackInstanceList.RemoveAt(index);
    }

    public void AddAttack(int id)
    {
        AttackBlock attack = AttackDatabase.FindByID(id);
        if (attack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Attack id {0} is not find in db!", id));
            }
            return;
        }

        AddAttackInternal(attack);
    }

    public void RemoveAttack(int id)
    {
        // Keeps only the low 16 bits so the value matches the id16 stored on attacks. For example,
        // 0x0003002A becomes 0x002A, which is 42.
        id &= 0xFFFF;
        RemoveAttackInternal(id);
    }

    public void AddAttack(string name)
    {
        // The name must contain exactly one dot, as in zone.attack. Any other shape, such as
        // "a.b.c", returns silently with no warning.
        string[] zone_name = name.Split('.');
        if (zone_name.Length != 2)
        {
            return;
        }

        string zone = zone_name[0];
        string attackName = zone_name[1];

        AttackBlock attack = AttackDatabase.FindByName(zone, attackName);
        if (attack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Attack {0} is not find in db!", attackName));
            }
            return;
        }

        AddAttackInternal(attack);
    }

    public void RemoveAttack(string name)
    {
        string[] zone_name = name.Split('.');
        if (zone_name.Length != 2)
        {
            return;
        }
        
        string zone = zone_name[0];
        string attackName = zone_name[1];

        // The database lookup here is only used to get the attack's id16 for removal.
        AttackBlock attack = AttackDatabase.FindByName(zone, attackName);
        if (attack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Attack {0} is not find in db!", attackName));
            }
            return;
        }

        RemoveAttackInternal(attack.id16);
    }

    public void ClearAttack()
    {
        // Releases every instance first, then empties the list with a single Clear instead of
        // removing entries one by one.
        int count = _attackInstanceList.Count;
        if (count == 0)
        {
            return;
        }

        BattleObjectPool pool = BattleObjectPool.Instance;
        for (int i = 0; i < count; ++i)
        {
            pool.ReleaseAttackInstance(_attackInstanceList[i]);
        }

        _attackInstanceList.Clear();
    }

    private void OnAttackEnter(int sourceLayer, Transform hitTransform, Collider2D collider)
    {
        OnAttack(sourceLayer, hitTransform, collider);
    }

    private void OnAttackStay(int sourceLayer, Transform hitTransform, Collider2D collider)
    {
        OnAttack(sourceLayer, hitTransform, collider);       
    }

    /// <summary>
    /// Exit is subscribed but does nothing, so leaving contact never reaches the attack instances.
    /// </summary>
    private void OnAttackExit(int sourceLayer, Transform hitTransform, Collider2D collider)
    {
    }

    private void OnAttack(int sourceLayer, Transform hitTransform, Collider2D collider)
    {
        // The hit collider's transform is the sufferer. Its parent is passed as the defence
        // transform and is null for a root collider.
        Transform sufferer = collider.transform;
        Transform defenceTransform = sufferer.parent;

        // 修正攻击层级
        sourceLayer += _attacker.AttackLayerOffset;

        // Stay also lands here, so instances receive repeated calls for the same contact for as
        // long as it lasts.
        for (int i = 0; i < _attackInstanceList.Count; ++i)
        {
            _attackInstanceList[i].OnAttack(sourceLayer, hitTransform, sufferer, defenceTransform);
        }
    }
    #endregion
}
