/*
 * Runs an actor's combat side on top of BaseAttackState: it holds the attack attributes plus
 * buff-driven bonuses, the actor's skill instances, passive skills and buffs, and raises events as
 * these change. Awake caches ActorBasicState and copies the Animator's override controller when
 * one is bound. SetAttributes must be called before Init, which rebuilds buffs, skills (mapping up
 * to eight onto animator slots) and passive skills from those attributes. While enabled, a 0.1 s
 * unscaled timer ticks every buff and skill. Casting goes CanCastSkill, CastSkill, optional
 * UpdateSkillPhase calls, then FinishSkill, with one active skill at a time; dying clears passive
 * skills, buffs and cooldowns.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ActorBasicState))]
public class ActorAttackState : BaseAttackState
{
    private const float TICK_INTERVAL = 0.1f;      // 0.1s    10 times per second

    /// <summary>
    /// Cast skill
    /// </summary>
    public event Callback<int> OnCastSkillEvent;

    /// <summary>
    /// Skill finish
    /// </summary>
    public event Callback OnSkillFinishedEvent;

    /// <summary>
    /// Cast skill failed delegate
    /// </summary>
    public event Callback<SkillState> OnCastSkillFailedEvent;

    /// <summary>
    /// Buff changed,or add or remove
    /// </summary>
    public event Callback<Buff, BuffUpdateType> OnBuffChangedEvent;

    /// <summary>
    /// Skill phase changed
    /// </summary>
    public event Callback<int> OnSkillPhaseChangedEvent;

    /// <summary>
    /// Tick time
    /// </summary>
    private float _lastTickTime = 0f;

    /// <summary>
    /// Tick event
    /// </summary>
    private TimerEvent _tickEvent;

    private ActorBasicState _actor;

    /// <summary>
    /// Assigned by SetAttributes; Init, ResetAttributes and the stat getters read it without a null
    /// check, so SetAttributes has to run first.
    /// </summary>
    private ActorAttackAttributes _attributes;

    /// <summary>
    /// Attributes of parent actor. It is used to determine the hurt number of parasitic actor
    /// </summary>
    private ActorAttackAttributes _parentAttributes;

    // 增益属性
    private float _additionalAtk = 0f;
    /// <summary>
    /// These bonuses are added on top of the base attributes by Atk, AbilityCrit and FinalDamagePct
    /// and are zeroed in Init; CritDamagePct has no base part and is only this bonus.
    /// </summary>
    private float _additionalAbilityCrit = 0f;
    private float _additionalCritDamagePct = 0f;
    private float _additionalFinalDamagePct = 0f;

    /// <summary>
    /// Buff list
    /// </summary>
    private List<Buff> _buffList = new List<Buff>();

    /// <summary>
    /// Passive skill list
    /// </summary>
    private List<PassiveSkill> _passiveSkillList = new List<PassiveSkill>();

    /// <summary>
    /// Skill list
    /// </summary>
    private List<SkillInstance> _skillList = new List<SkillInstance>();

    /// <summary>
    /// Active skill
    /// </summary>
    private SkillInstance _activeSkill = null;

    /// <summary>
    /// Current skill phase
    /// </summary>
    private int _curSkillPhase = 0;

    #region Animator controller

    /// <summary>
    /// Per-instance copy of the Animator's override controller built in Awake; it stays null when
    /// the Animator or its override controller is absent, which makes SetupSkills skip clip
    /// assignment.
    /// </summary>
    private AnimatorOverrideController _animatorController;

    #endregion

    public ActorAttackAttributes Attributes
    {
        get { return _attributes; }
        set { _attributes = value; }
    }

    public ActorAttackAttributes ParentAttributes
    {
        get { return _parentAttributes; }
    }

    public ActorBasicState Actor
    {
        get
        {
            // Fetches the component lazily when read before Awake has cached it.
            if (_actor == null)
            {
                _actor = GetComponent<ActorBasicState>();
                if (Global.DEBUG)
                {
                    Debug.LogWarning("_actor not init ");
                }
            }
            return _actor;
        }
    }

    public List<SkillInstance> SkillList
    {
        get { return _skillList; }
    }

    public override int CurSkillId
    {
        get
        {
            return _activeSkill != null ? _activeSkill.Id : 0;
        }
    }

    public override int CurSkillPhase
    {
        get { return _curSkillPhase; }
	}

    public override float AtkSpeed
    {
        // Scales the base attack speed by the actor's BaseSpeed; it reads _actor directly, so
        // Awake must have run.
        get { return _actor.BaseSpeed * base.AtkSpeed; }
    }

    public List<Buff> BuffList
    {
        get { return _buffList; }
    }
    
    #region Additional Attributes

    public override float Atk
    {
        get { return _attributes.Atk + _additionalAtk; }
    }

    public override float BaseAtk
    {
        get { return _attributes.Atk; }
	}

    public float AdditionalAtk
    {
        get { return _additionalAtk; }
        set { _additionalAtk = value; }
    }

    public override float AbilityCrit
    {
        // The base value is already scaled by 0.0001, so the bonus adds in the same fraction
        // scale, e.g. 0.25 + 0.05 gives 0.30.
        get { return _attributes.AbilityCrit + _additionalAbilityCrit; }
    }

    public override float BaseAbilityCrit
    {
        get { return _attributes.AbilityCrit; }
	}

    public float AdditionalAbilityCrit
    {
        get { return _additionalAbilityCrit; }
        set { _additionalAbilityCrit = value; }
    }

    public override float CritDamagePct
    {
        get { return _additionalCritDamagePct; }
        set { _additionalCritDamagePct = value; }
    }

    public override float FinalDamagePct
    {
        get { return _attributes.FinalDamagePct + _additionalFinalDamagePct; }
    }

    public float AdditionalFinalDamagePct
    {
        get { return _additionalFinalDamagePct; }
        set { _additionalFinalDamagePct = value; }
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        // An explicitly configured attacker type is kept; only the default one becomes Actor.
        _type = type == AttackerType.Default ? AttackerType.Actor : type;

        _actor = GetComponent<ActorBasicState>();
        // Subscribed here and removed again in OnDestroy.
        _actor.OnDyingEvent += this.OnDying;

        Animator animator = GetComponent<Animator>();
        if (animator == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Animator not bind!");
            }
            // When there is no Animator or override controller, Awake returns early. _actor is
            // already cached and OnDying already subscribed above; _animatorController stays null.
            return;
        }

        AnimatorOverrideController ctrlOverride = animator.runtimeAnimatorController as AnimatorOverrideController;
        if (ctrlOverride == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AnimatorOverrideController not bind!");
            }
            return;
        }

        // A fresh controller wrapping the same base controller plus copies of its overrides, so
        // the slot clips set in SetupSkills change this instance's controller instead of the one
        // assigned on the Animator.
        _animatorController = new AnimatorOverrideController();
        _animatorController.runtimeAnimatorController = ctrlOverride.runtimeAnimatorController;

        List<KeyValuePair<AnimationClip, AnimationClip>> overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
        ctrlOverride.GetOverrides(overrides);
        _animatorController.ApplyOverrides(overrides);
    }


    void OnDestroy()
    {
        if (_actor != null)
        {
            _actor.OnDyingEvent -= this.OnDying;
        }
    }

    void OnEnable()
    {
        // Restarting from the current buff clock keeps the first Tick's elapsed time from
        // including the time spent disabled.
        _lastTickTime = TimeManager.Instance.BuffFixedTime;
        // Repeats every TICK_INTERVAL on unscaled time; the handle is cancelled in OnDisable.
        _tickEvent = TimerEventMgr.Instance.Add(0.0f, this.Tick, 0, TICK_INTERVAL, TimeType.Unscaled);
    }

    void OnDisable()
    {
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

	/// <summary>
	/// Set attributes of parent actor
	/// </summary>
	/// <param name="attributes"></param>
    public void SetParentAttributes(ActorAttackAttributes attributes)
    {
        if (_parentAttributes == null)
        {
            _parentAttributes = new ActorAttackAttributes();
        }

        // The setters store their value unchanged and the getters decrypt, so the still-encrypted
        // BeforeDecrypt values are copied; copying Atk or AbilityCrit would decrypt the value
        // twice.
        _parentAttributes.Atk = attributes.AtkBeforeDecrypt;
        _parentAttributes.AbilityCrit = attributes.AbilityCritBeforeDecrypt;
        _parentAttributes.FinalDamagePct = attributes.FinalDamagePct;
        _parentAttributes.passiveSkillDelayOffset = attributes.passiveSkillDelayOffset;

        // Copy passive skills
        _parentAttributes.passiveSkills.Clear();
        // The lists are cleared and refilled rather than assigned, so this object keeps its own
        // list containers holding the source's elements.
        _parentAttributes.passiveSkills.AddRange(attributes.passiveSkills);

        // Copy skills
        _parentAttributes.skills.Clear();
        _parentAttributes.skills.AddRange(attributes.skills);
    }

    public void SetAttributes(ActorAttackAttributes attributes)
    {
        if (_attributes == null)
        {
            _attributes = new ActorAttackAttributes();
        }

        // Same encrypted-copy rule as SetParentAttributes, and the same clear-and-refill handling
        // for both skill lists.
        _attributes.Atk = attributes.AtkBeforeDecrypt;
        _attributes.AbilityCrit = attributes.AbilityCritBeforeDecrypt;
        _attributes.FinalDamagePct = attributes.FinalDamagePct;
        _attributes.passiveSkillDelayOffset = attributes.passiveSkillDelayOffset;
        _attributes.skills.Clear();
        _attributes.skills.AddRange(attributes.skills);
        _attributes.passiveSkills.Clear();
        _attributes.passiveSkills.AddRange(attributes.passiveSkills);
    }

    /// <summary>
    /// 不改变bias
    /// </summary>
    public void ResetAttributes(ActorAttackAttributes attack)
    {
        // Only the encrypted attack and crit are replaced; final damage, passive delay and both
        // skill lists keep their values. _attributes must already exist from SetAttributes.
        _attributes.Atk = attack.AtkBeforeDecrypt;
        _attributes.AbilityCrit = attack.AbilityCritBeforeDecrypt;
    }

    public override void Init(Camp camp, Restrain restrain)
    {
        base.Init(camp, restrain);

        _additionalAtk = 0f;
        _additionalAbilityCrit = 0f;
        _additionalCritDamagePct = 0f;
        _additionalFinalDamagePct = 0f;

        // Old buffs and passive skills are released before the default buffs are added, so a
        // repeated Init starts from empty lists.
        ClearBuff();
        ClearPassiveSkill();

        InitDefaultBuff();

        // InitSkills runs before InitPassiveSkills because the latter reads skill-granted passive
        // skills from the freshly built _skillList.
        InitSkills();
        InitPassiveSkills();

        _activeSkill = null;
        _curSkillPhase = 0;
    }

    private void OnDying(ActorBasicState actor)
    {
        // WARNING: 在ActorBasicState.Die()方法里面会触发OnDyingEvent事件
        // 此时，Actor还能做很多会的操作，使自己重生
        // 所以，如果我们在这个事件里面清掉所有被动技能时，又要我们的Actor重生，那么必须要做清楚所有被动技能的操作
        // 否则被动技能再也不会启用了(因为我们只在被动技能初始化时才启用技能)
        ClearPassiveSkill();
        ClearBuff();
        // Sets every skill back to Ready, dropping any running cooldown.
        ClearSkillCD();
    }

    private void ClearSkillCD()
    {
        if (_skillList == null) { return; }
        for (int i=0;i< _skillList.Count;i++)
        {
            _skillList[i].SetSkillState(SkillState.Ready);
        }
    }

    private void InitSkills()
    {
        for (int i = 0; i < _skillList.Count; i++)
        {
            // Instances from a previous Init are handed back to SkillUtil before the list is
            // rebuilt.
            SkillUtil.ReleaseInstance(_skillList[i]);
        }
        _skillList.Clear();

        List<Skill> skillList = _attributes.skills;
        for (int i = 0; i < skillList.Count; i++)
        {
            // Instances are created for this actor's camp; a config for which no instance comes
            // back is skipped.
            SkillInstance skillInstance = SkillUtil.CreateInstance(Camp, skillList[i]);
            if (skillInstance != null)
            {
                _skillList.Add(skillInstance);
            }
        }

        // Sorting happens before SetupSkills because animator slots follow list order.
        _skillList.Sort(SkillUtil.SortSkill);

        SetupSkills();
    }

    private void InitPassiveSkills()
    {
        // This is the attributes' own list, not a copy: in Default form the skill-granted configs
        // are appended to it, and AddPassiveSkill's id check then skips any id already present.
        List<PassiveSkillConfig> passiveSkills = _attributes.passiveSkills;
        if (_actor.FormType == FormType.Default)
        {
            //非骷髅状态下，要把技能里面的被动技能加入
            for (int j = 0; j < _skillList.Count; j++)
            {
                PassiveSkillConfig[] skillPassiveSkills = SkillUtil.GetSkillPassiveSkillList(_skillList[j].Id);
                if (skillPassiveSkills != null)
                {
                    for (int i = 0; i < skillPassiveSkills.Length; i++)
                    {
                        passiveSkills.Add(skillPassiveSkills[i]);
                    }
                }
            }
        }
        for (int i = 0; i < passiveSkills.Count; i++)
        {
            AddPassiveSkill(passiveSkills[i]);
        }

        // Passive skills are enabled here only once the battle has started; otherwise EnableSkill
        // has to be called later for them to take effect.
        if (LevelManager.Instance.IsBattleStart)
        {
            EnableSkill();
        }
    }

    public void EnableSkill()
    {
        for (int i = 0; i < _passiveSkillList.Count; i++ )
        {
            PassiveSkill skill = _passiveSkillList[i];
            skill.Enable(this);
        }
    }

    private void SetupSkills()
    {
        // If the override controller, the character resource, the prefab name or its animations
        // are missing, SetupSkills returns before any clips are applied.
        if (_animatorController == null) { return; }
        CharacterResourceConfig.CharacterResource cinfo = CharacterResourceConfig.GetResource(_actor.PrefabId, _actor.Stage);
        if (cinfo == null || string.IsNullOrEmpty(cinfo.prefab)) { return; }

        ActorResourceManager mgr = ActorResourceManager.Instance;

        ActorAnimations acts = mgr.GetActorAnimations(cinfo.prefab);
        if (acts == null) { return; }

        SkillConfigs skillCfgs = ConfigManager.Instance.Skill;

        // Skill animation configuration
        SkillAnimationConfig cfg = SceneSingleton<SkillAnimationConfig>.Instance;

		// Skill number
        int skillNum = _skillList.Count;
        // At most eight skills are mapped; skills past the eighth are not given an AnimatorSlot
        // here.
        if (skillNum > 8)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Skill in Character {0} exceed the max count!", name));
            }
            skillNum = 8;
        }

        int skillPhasePost = 0;

        for (int i = 0; i < skillNum; ++i)
        {
            SkillInstance skillInst = _skillList[i];
            SkillConfig skillCfg = skillCfgs.GetConfigById(skillInst.Id);
            // 技能阶段
            skillPhasePost = i + 1;
            // Slots are 1-based by sorted position, so the first skill in the list uses slot 1.
            skillInst.AnimatorSlot = skillPhasePost;

            SkillAnimationConfig.AnimationConfig skillAnimCfg = cfg.GetConfig(skillInst.Id);
            SkillAnimationConfig.PhaseConfig[] phases = skillAnimCfg.phases;
            // Only the first two phases of each skill are mapped.
            int phaseNum = Mathf.Min(phases.Length, 2);
            for (int j = 0; j < phaseNum; ++j)
            {
                SkillAnimationConfig.PhaseConfig phase = phases[j];
                if (phase.Equals(string.Empty)) { continue; }

                // Skill animation
                AnimationClip skillAnimation = acts.GetAnimation(phase.animation);
                if (skillAnimation == null)
                {
                    continue;
                }

                // Override entry built from slot and phase, e.g. the third skill's second phase
                // fills "Skill3_p2"; a phase whose clip is not found leaves its entry unchanged.
                string overrideClipName = string.Format("Skill{0}_p{1}", skillPhasePost, j + 1);
                _animatorController[overrideClipName] = skillAnimation;
            }
        }

        // The controller is assigned to the Animator only after all slot clips have been set.
        ApplyNewClips();
    }

    /// <summary>
    /// Override animation clips
    /// </summary>
    private void ApplyNewClips()
    {
        Animator animator = GetComponent<Animator>();
        animator.runtimeAnimatorController = _animatorController;
    }

    /// <summary>
    /// Init default buff
    /// </summary>
    private void InitDefaultBuff()
    {
        // Goes through AddBuff with this actor as caster, so the alive check and negative-buff
        // immunity apply; Skeleton form adds a second buff.
        this.AddBuff(2, 1, this);

        if (_actor.FormType == FormType.Skeleton)
        {
            this.AddBuff(30500, 1, this);
        }
    }

    /// <summary>
    /// Add or update buff
    /// </summary>
    public void AddOrUpdateBuff(int id, int level, int overCount)
    {
        // A dead actor gets no buffs.
        if (!this.Actor.IsAlive) { return; }

        BuffManager mgr = BuffManager.Instance;
        Buff buff = FindBuff(id);
        if (buff != null)
        {
            // An existing buff with this id is reset with the new level and stack count, with this
            // actor as caster.
            buff.Reset(level, this, overCount);
            OnBuffChanged(buff, BuffUpdateType.Reset);
        }
        else
        {
            buff = mgr.CreateInstance(id);
            if (buff != null)
            {
                buff.Enable(level, this, this);
                _buffList.Add(buff);
                OnBuffChanged(buff, BuffUpdateType.Add);
                // 特殊
                if (overCount > 1)
                {
                    // A new buff is enabled first and then reset when more than one stack is
                    // requested, so listeners see an Add followed by a Reset.
                    buff.Reset(level, this, overCount);
                    OnBuffChanged(buff, BuffUpdateType.Reset);
                }
            }
        }
    }

    /// <summary>
    /// Add buff, Add by the caster, Default caster is itself
    /// the buff of different caster and different level can exist at the same time
    /// </summary>
    public void AddBuff(int id, int level, ActorAttackState caster)
    {
        if (!this.Actor.IsAlive) { return; }

        BuffManager mgr = BuffManager.Instance;

        // Negative buffs are rejected while the actor's special state has IsNegativeBuffEnable
        // set.
        if (mgr.IsNegativeBuff(id) && this.Actor.SpecialState.IsNegativeBuffEnable)
        {
            if (Global.DEBUG)
            {
                Debug.Log("actor:" + this.Actor.Id + " 当前免疫负面buff，buff:" + id + " 无法生效");
            }
            return;
        }

        // FindBuff matches on id only, so a second AddBuff with the same id, whatever its caster
        // or level, resets the existing buff with that caster and an overCount of 0 instead of
        // adding another.
        Buff buff = FindBuff(id);
        if (buff != null)
        {
            buff.Reset(level, caster, 0);
            OnBuffChanged(buff, BuffUpdateType.Reset);
        }
        else
        {
            buff = mgr.CreateInstance(id);
            if (buff != null)
            {
                buff.Enable(level, caster, this);
                _buffList.Add(buff);
                OnBuffChanged(buff, BuffUpdateType.Add);
            }
        }
    }

    /// <summary>
    /// Remove buff
    /// </summary>
    /// <param name="id">Buff id</param>
    /// <returns>If success,return true,otherwise,return false</returns>
    public bool RemoveBuff(int id)
    {
        Buff buff = FindBuff(id);
        if (buff != null)
        {
            // The buff is disabled, removed and returned to BuffManager before the Remove event is
            // raised.
            buff.Disable();
            _buffList.Remove(buff);
            BuffManager.Instance.ReleaseInstance(buff);

            OnBuffChanged(buff, BuffUpdateType.Remove);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clear buff
    /// </summary>
    private void ClearBuff()
    {
        BuffManager mgr = BuffManager.Instance;
        // Every buff is disabled, released and reported inside the loop, and the list is emptied
        // in one step after it.
        for (int i = 0; i < _buffList.Count; ++i)
        {
            Buff buff = _buffList[i];

            // 关闭触发器的特效
            buff.Disable();
            mgr.ReleaseInstance(buff);
            OnBuffChanged(buff, BuffUpdateType.Remove);
        }
        _buffList.Clear();
    }

    /// <summary>
    /// 清除可以去掉的Buff，具体看Buff
    /// </summary>
    public void ClearBuff(BuffFlag flag)
    {
        BuffManager mgr = BuffManager.Instance;
        for (int i = 0; i < _buffList.Count;)
        {
            Buff buff = _buffList[i];

            // A buff is removed only when a bit of its Flag overlaps the given flag and it allows
            // immunity; e.g. Flag 0b0110 with flag 0b0010 matches.
            if ((buff.Flag & (int)flag) != 0 && buff.CanBeImmune)
            {
                // 关闭触发器的特效
                buff.Disable();
                mgr.ReleaseInstance(buff);

                OnBuffChanged(buff, BuffUpdateType.Remove);
                // RemoveAt shifts the next buff into index i, so the loop continues without
                // advancing.
                _buffList.RemoveAt(i);

                if (Global.LOG)
                {
                    Debug.Log(string.Format("remove buff:{0} flag:{1}", buff.Id, buff.Flag));
                }
                continue;
            }

            ++i;
        }
    }

    /// <summary>
    /// Get buff by type
    /// </summary>
    /// <param name="type">Buff type</param>
    /// <returns>Buff if found,otherwise return null </returns>
    public Buff GetBuff(BuffType type)
    {
        for (int i = 0; i < _buffList.Count; ++i)
        {
            Buff buff = _buffList[i];
            if (buff.BaseType == type) { return buff; }
        }

        // Same search as FindBuff(BuffType), returning the first match, but it logs a warning when
        // none is found.
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find buff:{0}", type));
        }
        return null;
    }

    /// <summary>
    /// Find buff by id
    /// </summary>
    /// <param name="id">Buff id</param>
    /// <returns>Buff if found,otherwise return null </returns>
    public Buff FindBuff(int id)
    {
        for (int i = 0; i < _buffList.Count; ++i)
        {
            Buff buff = _buffList[i];
            if (buff.Id == id) { return buff; }
        }

        return null;
    }

    public Buff FindBuff(BuffType type)
    {
        for (int i = 0; i < _buffList.Count; ++i)
		{
			Buff buff = _buffList[i];
            if (buff.BaseType == type) { return buff; }
        }

        return null;
    }

    private void OnBuffChanged(Buff buff, BuffUpdateType type)
    {
        if (OnBuffChangedEvent != null)
        {
            OnBuffChangedEvent(buff, type);
        }
    }

    public void AddPassiveSkill(PassiveSkillConfig skillConfig)
    {
        // An id already in the list is ignored, so each passive skill id appears at most once.
        PassiveSkill skill = FindPassiveSkill(skillConfig.id);
        if (skill != null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0} was already added", skillConfig.id));
            }
            return;
        }

        skill = PassiveSkillManager.Instance.CreateInstance(skillConfig.id);
        if (skill != null)
        {
            // Added with its configured level but not enabled; enabling happens in EnableSkill.
            skill.Level = skillConfig.level;
            _passiveSkillList.Add(skill);
        }
    }

    public bool RemovePassiveSkill(int id)
    {
        PassiveSkill skillState = FindPassiveSkill(id);
        if (skillState != null)
        {
            // Disabled before removal so it stops acting once it leaves the list.
            skillState.Disable();
            _passiveSkillList.Remove(skillState);
            return true;
        }

        return false;
    }

    private void ClearPassiveSkill()
    {
        for (int i = 0; i < _passiveSkillList.Count; ++i)
        {
            _passiveSkillList[i].Disable();
        }
        _passiveSkillList.Clear();
    }

    public PassiveSkill FindPassiveSkill(int id)
    {
        for (int i = 0; i < _passiveSkillList.Count; ++i)
        {
            PassiveSkill state = _passiveSkillList[i];
            if (state.Id == id)
            {
                return state;
            }
        }

        return null;
    }

    public bool IsTriggPassiveSkill(int id)
    {
        for (int i = 0; i < _passiveSkillList.Count; ++i)
        {
            PassiveSkill state = _passiveSkillList[i];
            // True only when a skill with this id is present and currently triggered.
            if (state.Id == id && state.IsTriggered)
            {
                return true;
            }
        }
        return false;
    }

    private void Tick()
    {
        float tickTime = TimeManager.Instance.BuffFixedTime;
        // Elapsed time comes from the buff clock, not the timer interval; e.g. a tick at 12.3
        // after one at 12.2 passes 0.1.
        float elapsedTime = tickTime - _lastTickTime;

        // 更新Buffer
        for (int i = 0; i < _buffList.Count; ++i)
        {
            _buffList[i].Tick(tickTime, elapsedTime);
        }

        // Mana and cost ratio are read once and passed to every skill's Tick.
        float mana = _actor.Mana;
        float mpCostRatio = _actor.MpCostRatio;
        int skillNum = _skillList.Count;
        for (int i = 0; i < skillNum; ++i)
        {
            _skillList[i].Tick(mana, mpCostRatio);
        }

        _lastTickTime = tickTime;
    }

    public override bool OnHurt(BaseAttackState attacker, bool isAttackForward, AttackBlock attackBlock, Vector3 hitPosition, Vector3 hurtPosition)
    {
        // 如果是trigger，那么不让减少血量
        if (attackBlock.isTrigger)
        {
            // Trigger blocks deal no damage here; the result only says whether the hit would land,
            // and it is false when the actor is invincible, dead, or fallen down unless the block
            // hits fallen targets.
            return !_actor.IsInvincible && !_actor.IsDead && !(_actor.IsFallDown && !attackBlock.isFallDownHit);
        }

        // The actor's own OnHurt is applied first, and the base handling runs only if it accepted
        // the hit.
        bool isHurted = _actor.OnHurt(attacker, attackBlock);
        if (isHurted)
        {
            isHurted = base.OnHurt(attacker, isAttackForward, attackBlock, hitPosition, hurtPosition);
        }
        return isHurted;
    }

    public int GetSkillIdBySlot(int slot)
    {
        // 0 comes back when no skill uses this slot.
        int id = FindSkillIdBySlot(slot);
        if (Global.DEBUG && id == 0)
        {
            Debug.LogWarning("Failed to find skill in slot: " + slot);
        }
        return id;
    }

    public int FindSkillIdBySlot(int slot)
    {
        int skillCount = _skillList.Count;
        for (int i = 0; i < skillCount; ++i)
        {
            SkillInstance skill = _skillList[i];
            // Matches the skill's Slot, which is a separate property from the AnimatorSlot set in
            // SetupSkills.
            if (skill.Slot == slot)
            {
                return skill.Id;
            }
        }

        return 0;
    }

    public int GetSkillIdByIndex(int index)
    {
        if (index < 0 || index >= _skillList.Count)
        {
            return 0; // ID 0 stands for invalid skill
        }

        return _skillList[index].Id;
    }


    public bool CanCastSkill(int id, bool isSendFailedEvent = true)
    {
        // Only one skill can be active until FinishSkill clears it.
        if (_activeSkill != null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Skill {0} is firing, skip fire skill {1}.", _activeSkill.Id, id));
            }
            return false;
        }

        SkillInstance skill = this.FindSkill(id);
        // Unknown ids fail without raising the failure event.
        if (skill == null)
        {
            return false;
        }

        SkillState state = skill.SkillState;
        bool ret = state == SkillState.Ready;
        // The failure event carries the skill's current state and is sent only when requested.
        if (!ret && isSendFailedEvent && OnCastSkillFailedEvent != null)
        {
            OnCastSkillFailedEvent(state);
        }
        return ret;
    }

    public SkillInstance FindSkill(int id)
    {
        SkillInstance skillInst = null;

        for (int i = 0; i < _skillList.Count; ++i)
        {
            if (_skillList[i].Id == id)
            {
                skillInst = _skillList[i];
                break;
            }
        }

        return skillInst;
    }

    public override SkillInstance GetSkill(int id)
    {
        // Returns null for an unknown id, with a debug warning; CastSkill calls it only after
        // CanCastSkill has found the skill.
        SkillInstance result = FindSkill(id);

        if (result == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find skill: " + id);
        }

        return result;
    }

    public void CastSkill(int id)
    {
        
        // Check skill state
        if (!CanCastSkill(id, false))
        {
            // The failure event is suppressed in the check above, so only this debug warning
            // reports the refused cast.
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to cast skill " + id);
            }
            return;
        }

        _activeSkill = GetSkill(id);

        // 技能蓝量是否足够的判断在外面已经做了,这里直接消耗掉蓝量
        _actor.Mana -= _activeSkill.ManaCost * _actor.MpCostRatio;
        // The cost is ManaCost scaled by the ratio, e.g. 50 with ratio 0.8 takes 40 mana. The
        // tenacity added here is removed again by FinishSkill.
        _actor.AddAdditionalTenacity(_activeSkill.AdditionalTenacity);

        // Cast skill
        _activeSkill.OnCastSkill(_actor.Mana, _actor.MpCostRatio);

        if (OnCastSkillEvent != null)
        {
            OnCastSkillEvent(id);
        }
    }

    public void UpdateSkillPhase(int index)
    {
        if (_activeSkill == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Skill not cast!");
            }
            return;
        }

        // A repeated index is ignored, so OnSkillPhaseChangedEvent fires only on an actual change.
        if (_curSkillPhase == index)
        {
            return;
        }

        _curSkillPhase = index;

        if (OnSkillPhaseChangedEvent != null)
        {
            OnSkillPhaseChangedEvent(_curSkillPhase);
        }
    }

    /// <summary>
    /// Skill end
    /// </summary>
    public void FinishSkill()
    {
        if (_activeSkill == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Skill not fired!");
            }
            return;
        }

        // Removes the same tenacity CastSkill added, then clears the active skill and phase so
        // CanCastSkill accepts a new cast.
        _actor.RemoveAdditionalTenacity(_activeSkill.AdditionalTenacity);
        _activeSkill = null;
        _curSkillPhase = 0;

        if (OnSkillFinishedEvent != null)
        {
            OnSkillFinishedEvent();
        }
    }
}
