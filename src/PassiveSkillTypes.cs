/*
 * Concrete passive skills that differ in which event triggers the base class's buff grant. Hit and
 * hurt skills subscribe to the owner's attack state and filter by attack type, actor state flags,
 * special state and a per-level proc chance. Die and spawn skills subscribe to the level manager's
 * dying or spawn and appear events for a side chosen relative to the owner, and filter by form
 * type. The skill-cast skill matches one skill id against a single chance. Each subclass hooks its
 * event in OnEnable and unhooks the same event in OnDisable, and constructor checks on target type
 * or delay only log in debug builds.
 */
using System;
using UnityEngine;


/// <summary>
/// Grants buffs when the owner lands a normal hit that passes every filter in OnHit.
/// </summary>
public class HitBuffSkill : PassiveSkill
{
    /// <summary>
    /// Proc chance per level, indexed by Level - 1 like the buff table.
    /// </summary>
    private float[] _procChance;
    private AttackType _attackType;
    private int _skillId;
    /// <summary>
    /// Flag mask tested against the current attack block's specialStateMask; 0 turns this check
    /// off.
    /// </summary>
    private ActorSpecialState.State _specialState;
    /// <summary>
    /// Flag mask tested against the sufferer's current state. At least one bit must match, so 0
    /// never passes.
    /// </summary>
    private ActorBaseState _actorState;

    public HitBuffSkill() { }
    public HitBuffSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        float[] procChance,
        AttackType attackType,
        int skillId,
        ActorSpecialState.State specialState,
        ActorBaseState actorState,
        ActiveType enableType)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {
        if (Global.DEBUG)
        {
            if (targetType == PassiveSkill.AffectTarget.Attacker)
            {
                Debug.LogWarning(string.Format("HitBuffSkill {0}: invalid Target type {1}!", id, targetType));
            }

            if (skillId != 0 && attackType != AttackType.Skill)
            {
                Debug.LogWarning(string.Format("HitBuffSkill {0}: Skill id {1} is not 0, set attack type to AttackType.Skill?", id, skillId));
            }

            if (targetType == PassiveSkill.AffectTarget.Sufferer && delay > 0)
            {
                Debug.LogWarning(string.Format("HitBuffSkill {0}: can't set delay when target type is Sufferer!", id));
            }
        }

        this._procChance = procChance;
        this._attackType = attackType;
        this._skillId = skillId;
        this._specialState = specialState;
        this._actorState = actorState;
    }

    /// <summary>
    /// Copy constructor for DeepClone. The array fields are passed by reference, so the clone
    /// shares ProcChance and BuffList with the source.
    /// </summary>
    protected HitBuffSkill(HitBuffSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        this._procChance = source.ProcChance;
        this._attackType = source.AttackType;
        this._skillId = source.SkillId;
        this._specialState = source.SpecialState;
        this._actorState = source.ActorState;
    }

    public override PassiveSkill DeepClone()
    {
        return new HitBuffSkill(this);
    }

    public float[] ProcChance
    {
        get { return _procChance; }
        set { _procChance = value; }
    }

    public AttackType AttackType
    {
        get { return _attackType; }
        set { _attackType = value; }
    }

    public int SkillId
    {
        get { return _skillId; }
        set { _skillId = value; }
    }

    public ActorSpecialState.State SpecialState
    {
        get { return _specialState; }
        set { _specialState = value; }
    }
    public ActorBaseState ActorState
    {
        get { return _actorState; }
        set { _actorState = value; }
    }

    protected override void OnEnable()
    {
        _attack.OnHitEvent += OnHit;
    }

    protected override void OnDisable()
    {
        _attack.OnHitEvent -= OnHit;
    }

    /// <summary>
    /// Checks in order that the owner is still bound, that a chance exists for the level, that the
    /// hit type is Normal, the attack type, the sufferer's state flags, the special state mask, and
    /// then the random roll. Any failed check returns without granting.
    /// </summary>
    private void OnHit(BaseAttackState attack, HitType hitType)
    {
        if (_attack == null)
        {
            return;
        }

        if (Level > _procChance.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No ProcChance for level {1}", Id, Level));
            }
            return;
        }
        if (hitType != HitType.Normal)
        {
            return;
        }

        // Normal requires the owner's current attack to be normal. Skill requires a skill attack
        // and, when _skillId is non-zero, that exact skill. Any other configured type does not
        // filter on attack type.
        if (_attackType == AttackType.Normal)
        {
            if (_attack.CurAttackType != AttackType.Normal)
            {
                return;
            }
        }
        else if (_attackType == AttackType.Skill)
        {
            if (_attack.CurAttackType != AttackType.Skill ||
                (_skillId != 0 && _attack.CurHitSkillId != _skillId))
            {
                return;
            }
        }

        ActorAttackState sufferer = _attack.Sufferer as ActorAttackState;
        if (sufferer == null || (_actorState & sufferer.Actor.CurState) == 0)
        {
            return;
        }

        if (_specialState != 0 &&
            (_specialState & _attack.AttackBlock.specialStateMask) == 0)
        {
            return;
        }

        // A roll above the level's chance skips the grant: with chance 0.3, a roll of 0.5 returns
        // and a roll of 0.2 grants.
        if (RandomUtil.Random() > _procChance[Level - 1])
        {
            return;
        }

        AddBuff();
    }

    /// <summary>
    /// Formats the localized text with the level's chance as an absolute value, or 0 when the table
    /// has no entry, followed by the buff description.
    /// </summary>
    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), _procChance != null && _procChance.Length >= level ? Mathf.Abs(_procChance[level - 1]) : 0f, GetBuffDesc(level));
    }
}

/// <summary>
/// Grants buffs when an actor of the configured form type dies on the chosen side.
/// </summary>
public class ActorDieSkill : PassiveSkill
{
    private FormType _formType;
    /// <summary>
    /// Side relative to the owner. Together with the owner's camp, it picks between player dying
    /// events and boss dying events.
    /// </summary>
    private Camp _actorCamp;

    public ActorDieSkill() { }
    public ActorDieSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        ActiveType enableType,
        FormType formType,
        Camp camp)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {

        if (Global.DEBUG)
        {
            if (delay > 0)
            {
                Debug.LogWarning(string.Format("ActorDieSkill {0} can't set delay!", id));
            }

            if (targetType == PassiveSkill.AffectTarget.Attacker)
            {
                Debug.LogWarning(string.Format("ActorDieSkill {0}: invalid Target type {1}!", id, targetType));
            }

            if (targetType == PassiveSkill.AffectTarget.Sufferer)
            {
                Debug.LogWarning(string.Format("ActorDieSkill {0}: invalid Target type {1}!", id, targetType));
            }
        }

        this._formType = formType;
        this._actorCamp = camp;
    }

    protected ActorDieSkill(ActorDieSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        this._formType = source.FormType;
        this._actorCamp = source.ActorCamp;
    }

    public FormType FormType
    {
        get { return _formType; }
        set { _formType = value; }
    }

    public Camp ActorCamp
    {
        get { return _actorCamp; }
        set { _actorCamp = value; }
    }

    /// <summary>
    /// Subscribes to PlayerDyingEvent when ActorCamp equals the owner's camp and to BossDyingEvent
    /// when they differ. An owner in camp Enemy watching Self, or in camp Self watching Enemy,
    /// therefore uses BossDyingEvent. Camps other than Self and Enemy subscribe to nothing.
    /// </summary>
    protected override void OnEnable()
    {
        var manager = Singleton<LevelManager>.Instance;
        if (manager == null)
        {
            return;
        }

        if (ActorCamp == Camp.Self)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.PlayerDyingEvent += OnPlayerDying;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.BossDyingEvent += OnBossDying;
            }
        }
        else if (ActorCamp == Camp.Enemy)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.BossDyingEvent += OnBossDying;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.PlayerDyingEvent += OnPlayerDying;
            }
        }
    }

    protected override void OnDisable()
    {
        var manager = Singleton<LevelManager>.Instance;
        if (manager == null)
        {
            return;
        }

        // When the skill watches its own side and the owner itself has the configured form type,
        // disabling grants the buffs once. This runs before Disable clears _attack.
        if (ActorCamp == Camp.Self && _attack.Actor.FormType == this.FormType)
        {
            AddBuffEx();
        }

        if (ActorCamp == Camp.Self)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.PlayerDyingEvent -= OnPlayerDying;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.BossDyingEvent -= OnBossDying;
            }
        }
        else if (ActorCamp == Camp.Enemy)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.BossDyingEvent -= OnBossDying;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.PlayerDyingEvent -= OnPlayerDying;
            }
        }
    }

    /// <summary>
    /// Only the dying actor's form type is checked, not its identity.
    /// </summary>
    private void OnBossDying(ActorBasicState actor)
    {
        if (actor.FormType != this.FormType)
        {
            return;
        }
        AddBuffEx();
    }

    private void OnPlayerDying(ActorBasicState actor)
    {
        if (actor.FormType != this.FormType)
        {
            return;
        }
        AddBuffEx();
    }

    private void AddBuffEx()
    {
        AddBuff();
    }

    public override PassiveSkill DeepClone()
    {
        return new ActorDieSkill(this);
    }

    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
    }
}

/// <summary>
/// Grants buffs when the owner itself spawns or appears with the configured form type.
/// </summary>
public class ActorSpawnSkill : PassiveSkill
{
    private FormType _formType;
    private Camp _actorCamp;

    public ActorSpawnSkill() { }
    public ActorSpawnSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        ActiveType enableType,
        FormType formType,
        Camp camp)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {

        if (Global.DEBUG)
        {
            if (delay > 0)
            {
                Debug.LogWarning(string.Format("ActorSpawnSkill {0} can't set delay!", id));
            }

            if (targetType == PassiveSkill.AffectTarget.Attacker)
            {
                Debug.LogWarning(string.Format("ActorSpawnSkill {0}: invalid Target type {1}!", id, targetType));
            }

            if (targetType == PassiveSkill.AffectTarget.Sufferer)
            {
                Debug.LogWarning(string.Format("ActorSpawnSkill {0}: invalid Target type {1}!", id, targetType));
            }
        }

        this._formType = formType;
        this._actorCamp = camp;
    }

    protected ActorSpawnSkill(ActorSpawnSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        this._formType = source.FormType;
        this._actorCamp = source.ActorCamp;
    }

    public FormType FormType
    {
        get { return _formType; }
        set { _formType = value; }
    }

    public Camp ActorCamp
    {
        get { return _actorCamp; }
        set { _actorCamp = value; }
    }

    /// <summary>
    /// Subscribes to PlayerSpawnEvent when ActorCamp equals the owner's camp and to BossAppearEvent
    /// when they differ. Camps other than Self and Enemy subscribe to nothing, and OnDisable
    /// follows the same table.
    /// </summary>
    protected override void OnEnable()
    {
        var manager = Singleton<LevelManager>.Instance;
        if (manager == null)
        {
            return;
        }

        if (ActorCamp == Camp.Self)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.PlayerSpawnEvent += OnPlayerSpawn;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.BossAppearEvent += OnBossAppear;
            }
        }
        else if (ActorCamp == Camp.Enemy)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.BossAppearEvent += OnBossAppear;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.PlayerSpawnEvent += OnPlayerSpawn;
            }
        }
    }

    protected override void OnDisable()
    {
        var manager = Singleton<LevelManager>.Instance;
        if (manager == null)
        {
            return;
        }

        if (ActorCamp == Camp.Self)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.PlayerSpawnEvent -= OnPlayerSpawn;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.BossAppearEvent -= OnBossAppear;
            }
        }
        else if (ActorCamp == Camp.Enemy)
        {
            if (_attack.Camp == Camp.Self)
            {
                manager.BossAppearEvent -= OnBossAppear;
            }
            else if (_attack.Camp == Camp.Enemy)
            {
                manager.PlayerSpawnEvent -= OnPlayerSpawn;
            }
        }
    }

    private void OnPlayerSpawn(ActorBasicState actor)
    {
        if (actor.FormType != this.FormType)
        {
            return;
        }

        // Only the owner's own spawn counts; another actor of the same form type is ignored.
        if (_attack.Actor.Id != actor.Id)
        {
            return;
        }

        AddBuffEx();
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        // A false isAppear is ignored, so only appearances trigger.
        if (!isAppear)
        {
            return;
        }

        if (actor.FormType != this.FormType)
        {
            return;
        }

        if (_attack.Actor.Id != actor.Id)
        {
            return;
        }

        AddBuffEx();
    }

    /// <summary>
    /// Re-checks the owner's own form type before granting.
    /// </summary>
    private void AddBuffEx()
    {
        if (_attack.Actor.FormType != this.FormType)
        {
            return;
        }

        AddBuff();
    }

    public override PassiveSkill DeepClone()
    {
        return new ActorSpawnSkill(this);
    }

    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
    }
}

/// <summary>
/// Grants buffs when the owner is hurt and the filters in OnHurt pass.
/// </summary>
public class HurtBuffSkill : PassiveSkill
{
    private float[] _procChance;
    private AttackType _attackType;
    private ActorSpecialState.State _specialState;
    private ActorBaseState _actorState;

    public HurtBuffSkill() { }
    public HurtBuffSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        float[] procChance,
        AttackType attackType,
        ActorSpecialState.State specialState,
        ActorBaseState actorState,
        ActiveType enableType)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {

        if (Global.DEBUG)
        {
            if (targetType == PassiveSkill.AffectTarget.Sufferer)
            {
                Debug.LogWarning(string.Format("HurtBuffSkill {0}: invalid Target type {1}!", id, TargetType));
            }

            if (targetType == PassiveSkill.AffectTarget.Attacker && delay > 0)
            {
                Debug.LogWarning(string.Format("HurtBuffSkill {0}: can't delay when target type is Attacker!", id));
            }
        }

        this._procChance = procChance;
        this._attackType = attackType;
        this._specialState = specialState;
        this._actorState = actorState;
    }

    protected HurtBuffSkill(HurtBuffSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        this._procChance = source.ProcChance;
        this._attackType = source.AttackType;
        this._specialState = source.SpecialState;
        this._actorState = source.ActorState;
    }

    public override PassiveSkill DeepClone()
    {
        return new HurtBuffSkill(this);
    }

    public float[] ProcChance
    {
        get { return _procChance; }
        set { _procChance = value; }
    }

    public AttackType AttackType
    {
        get { return _attackType; }
        set { _attackType = value; }
    }

    public ActorSpecialState.State SpecialState
    {
        get { return _specialState; }
        set { _specialState = value; }
    }
    public ActorBaseState ActorState
    {
        get { return _actorState; }
        set { _actorState = value; }
    }

    protected override void OnEnable()
    {
        _attack.OnHurtEvent += OnHurt;
    }

    protected override void OnDisable()
    {
        _attack.OnHurtEvent -= OnHurt;
    }

    /// <summary>
    /// Unlike the hit skill, AttackType.Normal here accepts any attacker type. The state flags are
    /// tested on the owner's own current state rather than on the other actor's.
    /// </summary>
    private void OnHurt()
    {
        if (Level > _procChance.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No ProcChance for level {1}", Id, Level));
            }
            return;
        }

        var attackerType = _attack.Attacker.CurAttackType;


        if (_attackType != AttackType.Normal &&   // 配表的攻击类型
            _attackType != attackerType)          // 触发该被动的攻击者自身的攻击类型
        {
            return;
        }

        if ((_actorState & _basic.CurState) == 0)
        {
            return;
        }

        if (_specialState != 0 &&
            (_specialState & _attack.AttackBlock.specialStateMask) == 0)
        {
            return;
        }

        // The same roll as on a hit, made against this level's entry.
        if (RandomUtil.Random() > _procChance[Level - 1])
        {
            return;
        }

        AddBuff();
    }

    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), _procChance != null && _procChance.Length >= level ? Mathf.Abs(_procChance[level - 1]) : 0f, GetBuffDesc(level));
    }
}

/// <summary>
/// Grants buffs when the owner casts the configured skill, with one chance for all levels.
/// </summary>
public class SkillPassiveSkill : PassiveSkill
{
    private int _skillId;
    private float _procChance;

    public SkillPassiveSkill() { }
    public SkillPassiveSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        int skillId,
        float procChance,
        ActiveType enableType)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {
        if (Global.DEBUG)
        {
            if (TargetType == AffectTarget.Sufferer ||
                TargetType == AffectTarget.Attacker)
            {
                Debug.LogWarning(string.Format("SkillPassiveSkill: invalid Target type {0}!", TargetType));
            }
        }
        this._skillId = skillId;
        this._procChance = procChance;
    }
    /// <summary>
    /// Copies configuration only; level and runtime state stay at their defaults.
    /// </summary>
    protected SkillPassiveSkill(SkillPassiveSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        this._skillId = source._skillId;
        this._procChance = source._procChance;
    }

    public int SkillId
    {
        get { return _skillId; }
        set { _skillId = value; }
    }

    public float ProcChance
    {
        get { return _procChance; }
        set { _procChance = value; }
    }

    public override PassiveSkill DeepClone()
    {
        return new SkillPassiveSkill(this);
    }

    protected override void OnEnable()
    {
        _attack.OnCastSkillEvent += OnCastSkill;
    }

    protected override void OnDisable()
    {
        _attack.OnCastSkillEvent -= OnCastSkill;
    }

    /// <summary>
    /// Any other skill id is ignored. The chance does not vary with Level, though the granted buffs
    /// still do.
    /// </summary>
    private void OnCastSkill(int skillId)
    {
        if (_skillId != skillId)
        {
            return;
        }

        if (RandomUtil.Random() > _procChance)
        {
            return;
        }

        AddBuff();
    }

    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), Mathf.Abs(_procChance), GetBuffDesc(level));
    }
}
