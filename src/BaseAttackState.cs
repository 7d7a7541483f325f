/*
 * Carries the attack attributes and camp of a combatant or spawned attack object, and records the
 * last hit and hurt. An object either initializes itself from its inspector fields in Start, or is
 * given a parent, AttackAttributes and an inherit type, after which Atk and AbilityCrit combine
 * with the parent's and crit, speed and final-damage values read from it. Setting Camp retags the
 * object and moves its AttackCollisionDetectors and HurtCollider-tagged children onto player or
 * enemy layers. OnHit stores the sufferer and block and passes the hit up the parent chain as a
 * sub-hit. OnHurt stores the data AttackDirection reads, and OnDisable drops the references.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseAttackState : MonoBehaviour
{
    private const float EPSILON = 0.001f;

    public event Callback<BaseAttackState, HitType> OnHitEvent;

    public event Callback OnHurtEvent;

    /// <summary>
    /// Inspector values are copied into the private fields only in the self Init; later edits have
    /// no effect until Init runs again.
    /// </summary>
    public float atk = 100.0f;
    public float abilityCrit;
    public ArmorMaterial armorMaterial = ArmorMaterial.Flesh;
    public ArmorMaterial armorMaterialDefend = ArmorMaterial.Flesh;

    public AttackerType type;
    public Camp camp;
    public Restrain restrain;

    #region private fields

    protected float _atk = 100.0f;
    protected float _abilityCrit;

    protected AttackerType _type;
    /// <summary>
    /// Starts at MaxCount, which the Camp setter rejects as a value, so the first real camp always
    /// runs the layer setup.
    /// </summary>
    private Camp _camp = Camp.MaxCount;
    private Restrain _restrain;
    private int _enemyLayer = 0;
    private int _attackLayerOffset = 0;

    private BaseAttackState _parent;
    private AttributesInheritType _inheritType;
    private int _onSpawnParentSkillId;
    private bool _isInitialized = false;
    private BaseAttackState _attacker;
    private bool _isAttackForward;
    private Vector3 _hitPosition;
    private Vector3 _hurtPosition;
    private BaseAttackState _sufferer;
    private bool _isSubHit = false;
    private int _subHitSkillId = 0;

    /// <summary>
    /// Static scratch list shared by all instances and cleared after each use in the Camp setter.
    /// </summary>
    public static List<AttackCollisionDetector> tempCollisionDetectorList = new List<AttackCollisionDetector>();

    #endregion

    #region Properties

    /// <summary>
    /// UseParent returns the parent's value and Add sums both; other types return the object's own
    /// value. Example: _atk 20 with parent Atk 100 and Add gives 120. The parent may inherit in
    /// turn, so the value can come from several levels up.
    /// </summary>
    public virtual float Atk
    {
        get
        {
            switch (_inheritType)
            {
                case AttributesInheritType.UseParent:
                    return _parent.Atk;
                case AttributesInheritType.Add:
                    return _atk + _parent.Atk;
                default:
                    return _atk;
            }
        }
    }

    public virtual float BaseAtk
    {
        get { return _atk; }
        protected set { _atk = value; }
    }

    public virtual float AbilityCrit
    {
        get
        {
            switch (_inheritType)
            {
                case AttributesInheritType.UseParent:
                    return _parent.AbilityCrit;
                case AttributesInheritType.Add:
                    return _abilityCrit + _parent.AbilityCrit;
                default:
                    return _abilityCrit;
            }
        }
    }

    public virtual float BaseAbilityCrit
    {
        get { return _abilityCrit; }
        protected set { _abilityCrit = value; }
    }

    public virtual float CritDamagePct
    {
        // Reads the parent's value, or 0 without a parent; assignments are ignored here.
        get { return _parent != null ? _parent.CritDamagePct : 0f; }
        set { }
    }

    public virtual float AtkSpeed
    {
        get { return _parent != null ? _parent.AtkSpeed : 1; }
    }

    public virtual float FinalDamagePct
    {
        get { return _parent != null ? _parent.FinalDamagePct : 0f; }
    }

    public AttackerType AttackerType
    {
        get { return _type; }
    }

    public BaseAttackState Parent
    {
        get { return _parent; }
    }

    #region Attacker and Sufferer

    public BaseAttackState Attacker
    {
        get { return _attacker; }
    }

    public BaseAttackState Sufferer
    {
        get
        {
            if (Global.DEBUG && _sufferer == null)
            {
                Debug.LogWarning("No sufferer!");
            }

            return _sufferer;
        }
    }

    #endregion

    #region Skill

    public virtual SkillInstance GetSkill(int id)
    {
        return null;
    }

    public virtual int CurSkillId
    {
        // For a spawned object this is the skill id its parent was using when Init ran; a
        // self-initialized object reports 0.
        get { return _parent != null ? _onSpawnParentSkillId : 0; }
    }

    public virtual int CurSkillPhase
    {
        get { return 0; }
    }

    /// <summary>
    /// 1 unless the current skill id is non-zero and the skill is found, looked up on the parent
    /// when there is one.
    /// </summary>
    public float DamageFactorExtras
    {
        get
        {
            float factor = 1.0f;
            int skillId = CurSkillId;
            if (skillId != 0)
            {
                BaseAttackState proxy = _parent != null ? _parent : this;
                SkillInstance skill = proxy.GetSkill(skillId);
                if (skill != null)
                {
                    factor = skill.DamageFactor;
                }
            }

            return factor;
        }
    }

    public bool IsSubHit
    {
        get { return _isSubHit; }
    }

    public int CurHitSkillId
    {
        // During a sub-hit this is the id passed up from the child, so an ancestor reports the
        // skill that actually hit.
        get { return _isSubHit ? _subHitSkillId : CurSkillId; }
    }

    public AttackType CurAttackType
    {
        get
        {
            if (CurHitSkillId > 0)
                return AttackType.Skill;
            else
                return AttackType.Normal;
        }
    }

    #endregion

    #region AttackBlock

    private AttackBlock _attackBlock;

    public AttackBlock AttackBlock
    {
        get { return _attackBlock; }
    }

    #endregion

    #region Hit and Hurt

    public Vector3 HitPosition
    {
        get { return _hitPosition; }
    }

    public Vector3 HurtPosition
    {
        get { return _hurtPosition; }
    }

    /// <summary>
    /// Unit vector from hitDirection in degrees, with x forced to +0.001 when near zero so that
    /// mirroring still gives a side. Example: 90 degrees gives x 0.001 and y 1. If
    /// isForwardToHitDirection is set, x is mirrored when the hurt position lies left of the hit
    /// position; otherwise it is mirrored when the attack was not forward. Without a block it
    /// returns right.
    /// </summary>
    public Vector2 AttackDirection
    {
        get
        {
            Vector2 worldHitDirection = Vector2.right;

            if (_attackBlock == null)
            {
                return worldHitDirection;
            }

            float rad = Mathf.Deg2Rad * _attackBlock.hitDirection;
            worldHitDirection.x = Mathf.Cos(rad);
            worldHitDirection.y = Mathf.Sin(rad);

            if (Mathf.Abs(worldHitDirection.x) < EPSILON)
            {
                worldHitDirection.x = EPSILON;
            }

            if (_attackBlock.isForwardToHitDirection)
            {
                if (_hurtPosition.x - _hitPosition.x < 0)
                {
                    worldHitDirection.x = -worldHitDirection.x;
                }
            }
            else
            {
                if (!_isAttackForward)
                {
                    worldHitDirection.x = -worldHitDirection.x;
                }
            }

            return worldHitDirection;
        }
    }

    public int EnemyLayer
    {
        get { return _enemyLayer; }
    }

    public int AttackLayerOffset
    {
        get { return _attackLayerOffset; }
    }

    public Restrain Restrain
    {
        get { return _restrain; }
        private set
        {
            // Repeats and None are ignored.
            if (_restrain == value || value == Restrain.None)
                return;

            _restrain = value;
        }
    }

    public Camp Camp
    {
        get { return _camp; }
        private set
        {
            // Repeats and MaxCount are ignored, so no layer work is redone for the same camp.
            if (_camp == value || value == Camp.MaxCount)
                return;

            _camp = value;
            camp = _camp;

            // Player camp means tag Player, enemy layer EnemyHurtCollider and offset 0; any other
            // camp means tag Enemy, enemy layer HurtCollider and offset -2.
            bool isCampPlayer = _camp == Camp.Player;

            gameObject.tag = isCampPlayer ? "Player" : "Enemy";

            int layerHurtCollider = LayerMask.NameToLayer("HurtCollider");
            int layerEnemyHurtCollider = LayerMask.NameToLayer("EnemyHurtCollider");
            if (isCampPlayer)
            {
                _enemyLayer = layerEnemyHurtCollider;
                _attackLayerOffset = 0;
            }
            else
            {
                _enemyLayer = layerHurtCollider;
                _attackLayerOffset = -2;
            }

            Transform tf = this.transform;

            int layerHitCollider = LayerMask.NameToLayer("HitCollider");
            int layerHitCollider1 = LayerMask.NameToLayer("HitCollider1");
            int layerEnemyAttackCollider = LayerMask.NameToLayer("EnemyAttackCollider");
            int layerEnemyAttackCollider1 = LayerMask.NameToLayer("EnemyAttackCollider1");

            // Player camp maps HitCollider or EnemyAttackCollider to HitCollider and anything else
            // to HitCollider1; other camps map the same pair to EnemyAttackCollider and the rest
            // to EnemyAttackCollider1. Which detectors are primary or secondary thus survives a
            // camp swap.
            ComponentUtil.FindComponentInChildren(tf, ref tempCollisionDetectorList);

            int newLayer = 0;
            if (isCampPlayer)
            {
                for (int i = 0; i < tempCollisionDetectorList.Count; i++)
                {
                    AttackCollisionDetector detector = tempCollisionDetectorList[i];
                    int curLayer = detector.Layer;

                    newLayer = (curLayer == layerHitCollider || curLayer == layerEnemyAttackCollider)
                      ? layerHitCollider
                      : layerHitCollider1;

                    detector.Layer = newLayer;
                }
            }
            else
            {
                for (int i = 0; i < tempCollisionDetectorList.Count; i++)
                {
                    AttackCollisionDetector detector = tempCollisionDetectorList[i];
                    int curLayer = detector.Layer;

                    newLayer = (curLayer == layerHitCollider || curLayer == layerEnemyAttackCollider)
                      ? layerEnemyAttackCollider
                      : layerEnemyAttackCollider1;

                    detector.Layer = newLayer;
                }
            }

            tempCollisionDetectorList.Clear();

            // Uses ComponentUtil's shared list, so it is cleared afterwards.
            List<Transform> childList = ComponentUtil.cachedChildList;
            ComponentUtil.FindChildsWithTag("HurtCollider", tf, ref childList);
            string layerName = isCampPlayer ? "HurtCollider" : "EnemyHurtCollider";
            newLayer = LayerMask.NameToLayer(layerName);

            for (int i = 0; i < childList.Count; i++)
            {
                childList[i].gameObject.layer = newLayer;
            }

            childList.Clear();
        }
    }

    #endregion

    #endregion

    #region MonoBehaviour

    protected virtual void Awake()
    {
        // A None type becomes Base.
        _type = type == AttackerType.None
          ? AttackerType.Base
          : type;
    }

    protected virtual void Start()
    {
        // Skipped if a parent-driven Init already ran, so that setup is not overwritten.
        if (!_isInitialized)
            Init(camp, restrain);
    }

    private void OnDisable()
    {
        // After this, Atk and AbilityCrit fall back to the object's own values until the next
        // Init.
        _parent = null;
        _inheritType = AttributesInheritType.UseSelf;
        _attacker = null;
        _sufferer = null;
        _attackBlock = null;
    }

    #endregion

    #region Init

    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Init(Camp camp, Restrain restrain)
    {
        // Self Init: no parent and no spawn skill, with camp, restrain and stats taken from the
        // arguments and inspector fields.
        _parent = null;
        _inheritType = AttributesInheritType.UseSelf;
        _onSpawnParentSkillId = 0;

        this.Camp = camp;
        this.Restrain = restrain;
        _atk = atk;
        _abilityCrit = abilityCrit;

        _isInitialized = true;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(AttackAttributes attributes, BaseAttackState parent, AttributesInheritType inheritType)
    {
        // The parent must be non-null; its CurSkillId is captured now and does not follow later
        // changes.
        _parent = parent;
        _inheritType = inheritType;
        _onSpawnParentSkillId = _parent.CurSkillId;

        this.Camp = _parent.Camp;
        this.Restrain = parent.Restrain;
        _atk = attributes.atk;
        _abilityCrit = attributes.abilityCrit;

        _isInitialized = true;
    }

    #endregion

    #region Hit and Hurt

    /// <summary>
    /// 攻击
    /// </summary>
    public virtual void OnHit(BaseAttackState sufferer, AttackBlock attackBlock, HitType hitType, bool isSubHit = false, int subHitSkillId = 0)
    {
        _sufferer = sufferer;
        _attackBlock = attackBlock;
        _isSubHit = isSubHit;
        _subHitSkillId = subHitSkillId;

        if (_parent != null)
        {
            // The parent receives isSubHit true and this object's hit skill id, and does the same
            // for its own parent up to the root.
            _parent.OnHit(sufferer, attackBlock, hitType, true, CurHitSkillId);
        }

        if (OnHitEvent != null)
        {
            OnHitEvent(this, hitType);
        }
    }

    public void SetAttackBlockManually(AttackBlock attackBlock)
    {
        _attackBlock = attackBlock;
    }

    /// <summary>
    /// Only an Actor attacking a sufferer of type None is refused; every other pairing returns
    /// true.
    /// </summary>
    public bool CanAttack(BaseAttackState sufferer)
    {
        if (AttackerType == AttackerType.Actor)
        {
            if (sufferer.AttackerType == AttackerType.None)
            {
                return false;
            }
        }

        return true;
    }

    public virtual bool OnHurt(BaseAttackState attacker, bool isAttackForward, AttackBlock attackBlock, Vector3 hitPosition, Vector3 hurtPosition)
    {
        // Trigger blocks return true without recording anything or raising OnHurtEvent.
        if (attackBlock.isTrigger)
        {
            return true;
        }

        _attacker = attacker;
        _attackBlock = attackBlock;
        _isAttackForward = isAttackForward;
        _hitPosition = hitPosition;
        _hurtPosition = hurtPosition;

        if (OnHurtEvent != null)
        {
            OnHurtEvent();
        }

        return true;
    }

    #endregion
}
