/*
 * Base class for passive skills that grant buffs from a per-level table when a subclass detects
 * its condition. Enable binds the skill to an owner's attack state, applies any delay offset and
 * calls the subclass's OnEnable. Disable calls OnDisable while the owner reference is still set,
 * then clears the reference and cancels any pending delayed grant. Subclasses call AddBuff to
 * grant: a positive Delay is first waited out on a single timer, then targets are picked by
 * TargetType and given the level's buffs. RemoveBuff strips those buffs again. Level is 1-based
 * and indexes BuffList.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public abstract class PassiveSkill : IDeepCloneable<PassiveSkill>
{
    public enum ActiveType
    {
        None,
        DelayOffset,  // 调整延迟
    }

    public enum AffectTarget
    {
        Self,           // 本体
        Teammates,      // 我方所有角色
        AllEnemies,     // 对方所有角色
        Sufferer,       // 施加特性的对象
        Attacker,       // 特性的持有者
        SelfSkeleton,   // 我方神将
        EnemySkeleton,  // 对方神将
        Weakness,       // 我方最弱的人（生命值最少）
    }

    private int _id;
    /// <summary>
    /// Read by the per-target grant step to decide whether buffs the target already has are added
    /// again.
    /// </summary>
    private bool _isAwaysAdd;
    private AffectTarget _targetType;
    private int _descId;
    private int _nameId;
    private float _delay;
    private ActiveType _enableType;
    /// <summary>
    /// Indexed by Level - 1; each inner array lists the buffs, as id and buff level, granted at
    /// that skill level.
    /// </summary>
    private BuffConfig[][] _buffList;
    /// <summary>
    /// Pending delayed grant. It is non-null only from when AddBuff schedules it until it fires or
    /// is cancelled by Disable or RemoveBuff.
    /// </summary>
    private TimerEvent _delayAddTimer;
    /// <summary>
    /// Set by Enable and cleared by Disable, so repeated calls of either do nothing.
    /// </summary>
    private bool _isEnabled;
    /// <summary>
    /// Set after each grant and cleared by Disable.
    /// </summary>
    private bool _isTriggered;
    protected ActorAttackState _attack;
    protected ActorBasicState _basic;
    /// <summary>
    /// 1-based; a new instance or a clone starts at 1. Values above BuffList.Length make grants and
    /// removals log and do nothing.
    /// </summary>
    private int _level = 1;

    /// <summary>
    /// Each subclass copies its configuration into a new instance. Runtime state such as enabled,
    /// triggered, level, owner and timer is not carried over.
    /// </summary>
    public abstract PassiveSkill DeepClone();

    public PassiveSkill() { }
    public PassiveSkill(int id,
        bool isAwaysAdd,
        AffectTarget targetType,
        int descId,
        int nameId,
        BuffConfig[][] buffList,
        float delay,
        ActiveType enableType)
    {
        this._id = id;
        this._isAwaysAdd = isAwaysAdd;
        this._targetType = targetType;
        this._descId = descId;
        this._nameId = nameId;
        this._buffList = buffList;
        this._delay = delay;
        this._enableType = enableType;
    }

    public bool IsTriggered
    {
        get { return _isTriggered; }
    }

    public string ActorName
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Excluded from JSON serialization, as is Level.
    /// </summary>
    [JsonIgnore]
    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    [JsonIgnore]
    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public float Delay
    {
        get { return _delay; }
        set { _delay = value; }
    }

    public ActiveType EnableType
    {
        get { return _enableType; }
        set { _enableType = value; }
    }

    public bool IsAwaysAdd
    {
        get { return _isAwaysAdd; }
        set { _isAwaysAdd = value; }
    }

    public AffectTarget TargetType
    {
        get { return _targetType; }
        set { _targetType = value; }
    }

    public int DescId
    {
        get { return _descId; }
        set { _descId = value; }
    }

    public int NameId
    {
        get { return _nameId; }
        set { _nameId = value; }
    }

    public BuffConfig[][] BuffList
    {
        get { return _buffList; }
        set { _buffList = value; }
    }

    /// <summary>
    /// Binds the skill to its owner. With DelayOffset, the owner's passiveSkillDelayOffset is
    /// subtracted from Delay and the result is clamped at zero: delay 3 with offset 1.5 gives 1.5,
    /// and with offset 5 gives 0. The reduced value is stored back into Delay.
    /// </summary>
    public void Enable(ActorAttackState attack)
    {
        if (attack == null && Global.DEBUG)
        {
            Debug.LogError("Actor is null!");
        }

        if (_isEnabled)
        {
            return;
        }

        // Owner references are set before OnEnable so subclasses can subscribe to the owner's
        // events.
        _isEnabled = true;
        this._attack = attack;
        // Caches the owner actor; subclasses read its state through _basic.
        this._basic = _attack.Actor;
        if (_enableType == PassiveSkill.ActiveType.DelayOffset)
        {
            _delay -= attack.Attributes.passiveSkillDelayOffset;
        }

        _delay = Mathf.Max(0, _delay);

        OnEnable();
    }

    /// <summary>
    /// Reverses Enable. The owner is told the skill is no longer triggered, and OnDisable runs
    /// while _attack is still set so subclasses can unsubscribe or act on the owner. Only then are
    /// the references cleared and any pending delayed grant cancelled. Buffs already granted are
    /// not removed here.
    /// </summary>
    public void Disable()
    {
        if (!_isEnabled)
        {
            return;
        }

        _isEnabled = false;
        _isTriggered = false;
        this._attack.Actor.OnTriggerBuff(this.Id, false);
        OnDisable();

        this._attack = null;
        this._basic = null;
        if (_delayAddTimer != null)
        {
            _delayAddTimer.Cancel();
            _delayAddTimer = null;
        }
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    /// <summary>
    /// Joins the descriptions of the buffs at the given 1-based level with commas and skips ids
    /// that have no template, so buffs A and B give "descA,descB". A level beyond the table returns
    /// an empty string.
    /// </summary>
    public virtual string GetBuffDesc(int level)
    {
        if (level > _buffList.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", _id, level));
            }
            return string.Empty;
        }

        var str = new System.Text.StringBuilder();
        var buffManager = Singleton<BuffManager>.Instance;
        var skillBuffList = this._buffList[level - 1];
        var skillBuffCnt = skillBuffList.Length;
        for (var i = 0; i < skillBuffCnt; ++i)
        {
            var buffConfig = skillBuffList[i];
            var buffTemplate = buffManager.GetTemplate(buffConfig.id);
            if (buffTemplate == null)
            {
                continue;
            }

            if (i == skillBuffCnt - 1)
            {
                str.Append(buffTemplate.GetDesc(buffConfig.level));
            }
            else
            {
                str.Append(buffTemplate.GetDesc(buffConfig.level)).Append(',');
            }
        }

        return str.ToString();
    }

    public virtual string GetDesc(int level)
    {
        return string.Empty;
    }

    /// <summary>
    /// With a positive Delay only one timer is scheduled, and further calls while it is pending are
    /// ignored, so several triggers inside the delay yield one grant. With zero delay the grant
    /// happens at once.
    /// </summary>
    protected void AddBuff()
    {
        if (_delay > 0)
        {
            if (_delayAddTimer == null)
            {
                _delayAddTimer = Singleton<TimerEventMgr>.Instance.Add(_delay, DoDelayAddBuff, TimeType.Fixed);
            }
        }
        else
        {
            AddBuffImpl();
        }
    }

    private void DoDelayAddBuff()
    {
        // Cleared before granting so a trigger after this grant can schedule a new timer.
        _delayAddTimer = null;
        AddBuffImpl();
    }

    /// <summary>
    /// Resolves targets from TargetType relative to the owner's camp and grants the current level's
    /// buffs to each, with the owner as caster. Sufferer and Attacker come from the owner's last
    /// hit; a target that is missing or not an ActorAttackState is skipped by the overload.
    /// Afterwards the skill is marked triggered and the owner is notified, whether or not any
    /// target received a buff.
    /// </summary>
    private void AddBuffImpl()
    {
        var manager = Singleton<LevelManager>.Instance;
        switch (TargetType)
        {
            case PassiveSkill.AffectTarget.Self:
                AddBuffImpl(_attack, _attack);
                break;
            case PassiveSkill.AffectTarget.Sufferer:
                AddBuffImpl(_attack, _attack.Sufferer as ActorAttackState);
                break;
            case PassiveSkill.AffectTarget.Attacker:
                {
                    // An attacker with a Parent is replaced by that parent, so the buff lands on
                    // the parent.
                    var attacker = _attack.Attacker;
                    if (attacker.Parent != null)
                    {
                        attacker = attacker.Parent;
                    }

                    AddBuffImpl(_attack, attacker as ActorAttackState);
                }
                break;
            case PassiveSkill.AffectTarget.SelfSkeleton:
                {
                    var skeleton = manager.FindSkeleton(_attack.Camp);
                    if (skeleton != null)
                    {
                        AddBuffImpl(_attack, skeleton.Attack);
                    }
                }
                break;
            case PassiveSkill.AffectTarget.EnemySkeleton:
                {
                    // The opposing camp is derived by mapping Self to Enemy and every other camp
                    // to Self.
                    var skeleton = manager.FindSkeleton(_attack.Camp == Camp.Self ? Camp.Enemy : Camp.Self);
                    if (skeleton != null)
                    {
                        AddBuffImpl(_attack, skeleton.Attack);
                    }
                }
                break;
            case PassiveSkill.AffectTarget.Weakness:
                {
                    var actor = manager.FindFrailestActor(_attack.Camp);
                    if (actor != null)
                    {
                        AddBuffImpl(_attack, actor.Attack);
                    }
                }
                break;
            default:
                {
                    // Covers Teammates and AllEnemies; each listed actor's attack state receives
                    // the buffs.
                    var list = (List<ActorBasicState>)null;
                    var camp = _attack.Camp;
                    if (TargetType == PassiveSkill.AffectTarget.Teammates)
                    {
                        list = manager.GetActorList(camp);
                    }
                    else if (TargetType == PassiveSkill.AffectTarget.AllEnemies)
                    {
                        list = manager.GetActorList(camp == Camp.Self ? Camp.Enemy : Camp.Self);
                    }

                    var cnt = list.Count;
                    for (var i = 0; i < cnt; ++i)
                    {
                        AddBuffImpl(_attack, list[i].Attack);
                    }
                }
                break;
        }

        // Debug-only trace when a skeleton-form owner triggers one of the skeleton skills.
        if (Global.DEBUG)
        {
            if (_attack.Actor.FormType == FormType.Skeleton && SoulSkeletonMgr.IsSkeletonSkill(Id))
            {
                var skillConfig = Singleton<PassiveSkillManager>.Instance.GetTemplate(Id);
                Debug.Log(string.Format("{0}触发了{1} time:{2}",ActorName, LanUtil.GetLanStr(skillConfig.NameId), Singleton<TimeManager>.Instance.SystemTime));
            }
        }

        _isTriggered = true;
        this._attack.Actor.OnTriggerBuff(this.Id, true);
    }

    /// <summary>
    /// Adds every buff of the current level to one target. Unless IsAwaysAdd is set, a buff id the
    /// target already has is skipped, so repeated triggers do not stack it.
    /// </summary>
    private void AddBuffImpl(ActorAttackState caster, ActorAttackState target)
    {
        if (target == null)
        {
            return;
        }

        if (_level > _buffList.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", _id, _level));
            }
            return;
        }

        foreach (var config in _buffList[_level - 1])
        {
            var buffId = config.id;
            var buff = target.FindBuff(buffId);
            if (buff != null && !_isAwaysAdd)
            {
                if(Global.LOG)
                {
                    Debug.Log(string.Format("Buff {0} is already exist ignore add {1}.", buffId, Time.unscaledTime));
                }
                continue;
            }

            if (Global.LOG)
            {
                Debug.Log(string.Format("Add buff {0}, {1}.", buffId, Time.unscaledTime));
            }
            target.AddBuff(buffId, config.level, caster);
        }
    }

    /// <summary>
    /// Mirrors the targeting of AddBuffImpl, except Sufferer and Attacker, which are not kept after
    /// the grant and so cannot be undone here. Skeleton and Weakness targets are looked up again
    /// at removal.
    /// </summary>
    protected void RemoveBuff()
    {
        if (TargetType == PassiveSkill.AffectTarget.Self)
        {
            RemoveBuff(_attack);
        }
        else if (TargetType == AffectTarget.Sufferer || TargetType == AffectTarget.Attacker)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't remove buff when target is Sufferer or Attacker!");
            }
        }
        else
        {
            var manager = Singleton<LevelManager>.Instance;
            var list = (List<ActorBasicState>)null;
            var camp = _attack.Camp;
            if (TargetType == PassiveSkill.AffectTarget.Teammates)
            {
                list = manager.GetActorList(camp);
            }
            else if (TargetType == PassiveSkill.AffectTarget.AllEnemies)
            {
                list = manager.GetActorList(camp == Camp.Self ? Camp.Enemy : Camp.Self);
            }
            else if (TargetType == PassiveSkill.AffectTarget.SelfSkeleton)
            {
                var skeleton = manager.FindSkeleton(camp);
                if (skeleton != null)
                {
                    RemoveBuff(skeleton.Attack);
                }
            }
            else if (TargetType == PassiveSkill.AffectTarget.EnemySkeleton)
            {
                var skeleton = manager.FindSkeleton(camp == Camp.Self ? Camp.Enemy : Camp.Self);
                if (skeleton != null)
                {
                    RemoveBuff(skeleton.Attack);
                }
            }
            else if (TargetType == PassiveSkill.AffectTarget.Weakness)
            {
                var actor = manager.FindFrailestActor(camp);
                if (actor != null)
                {
                    RemoveBuff(actor.Attack);
                }
            }

            // Only Teammates and AllEnemies fill the list; the other branches leave it null, and
            // the count falls back to 0.
            var cnt = list == null ? 0 : list.Count;
            for (var i = 0; i < cnt; ++i)
            {
                RemoveBuff(list[i].Attack);
            }
        }
    }

    /// <summary>
    /// Cancels any pending delayed grant first, so a removal also stops a grant that has not landed
    /// yet. It then removes each buff id of the current level from the target.
    /// </summary>
    private void RemoveBuff(ActorAttackState target)
    {
        if (target == null)
        {
            return;
        }

        if (_delayAddTimer != null)
        {
            _delayAddTimer.Cancel();
            _delayAddTimer = null;
        }

        if (_level > _buffList.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", _id, _level));
            }
            return;
        }

        foreach (var config in _buffList[_level - 1])
        {
            target.RemoveBuff(config.id);
        }
    }
}
