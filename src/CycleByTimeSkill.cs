/*
 * Passive skill that, while enabled, repeatedly applies its current level's buffs to targets
 * chosen by TargetType. Equal min and max intervals give one fixed-period unscaled timer.
 * Different intervals give a one-shot timer with a random delay in that range, which is
 * rescheduled after each firing. Each firing clears _targets, rebuilds it with FindTargets, and
 * adds each configured buff at once or after that buff's own delay on a fixed-time timer. The
 * timer is cancelled on disable, or when the owner is missing or dead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 循环计时技能。
/// 随机或者按照特定时间间隔添加buff的被动技能这类被动技能的生效基础是时间，有2个参数
/// 两个参数一样点排时间间隔，两个参数不一样标示随机时间间隔
/// </summary>
public class CycleByTimeSkill : PassiveSkill
{
    /// <summary>
    /// Seconds between firings; when it equals _maxInterval the period is fixed, otherwise a new
    /// random delay is drawn for each firing.
    /// </summary>
    private float _minInterval;
    private float _maxInterval;
    private bool _needRandom;
    private int _fxId;
    private TimerEvent _timer;
    /// <summary>
    /// Targets of the latest firing only; cleared and rebuilt on every OnTick.
    /// </summary>
    private List<ActorAttackState> _targets = new List<ActorAttackState>();

    public CycleByTimeSkill(int id,
                            bool isAwaysAdd,
                            AffectTarget targetType,
                            int descId,
                            int nameId,
                            BuffConfig[][] buffList,
                            float delay,
                            ActiveType enableType,
                            int fxId,
                            float mininterval,/*循环周期*/
                            float maxinterval/*循环周期*/)
                            : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)

    {
        _fxId = fxId;
        _minInterval = mininterval;
        _maxInterval = maxinterval;
        _targets.Clear();
    }

    /// <summary>
    /// Used by DeepClone; the clone gets its own empty _targets and no timer.
    /// </summary>
    protected CycleByTimeSkill(CycleByTimeSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
        _fxId = source.FxId;
        _minInterval = source.MinInterval;
        _maxInterval = source.MaxInterval;
        _targets.Clear();
    }

    public float MinInterval
    {
        get { return _minInterval; }
        set { _minInterval = value; }
    }

    public float MaxInterval
    {
        get { return _maxInterval; }
        set { _maxInterval = value; }
    }

    public int FxId
    {
        get { return _fxId; }
        set { _fxId = value; }
    }

    public override PassiveSkill DeepClone()
    {
        return new CycleByTimeSkill(this);
    }

    protected override void OnEnable()
    {
        // Only when Global.DEBUG is set are two zero intervals replaced by 15 seconds; with it off
        // both stay 0.
        if (_minInterval == 0 && _maxInterval == 0 && Global.DEBUG)
        {
            Debug.LogWarning("CycleByTimeSkill interval can not zero! set defaultvalue 15");
            _minInterval = 15;
            _maxInterval = 15;
        }
        _targets.Clear();
        _needRandom = _minInterval != _maxInterval;
        // Cancelling any existing timer first keeps a repeated enable from leaving two timers
        // running.
        ClearTimer();
        AddTick();
    }

    protected override void OnDisable()
    {
        // Disable sets fxId and both intervals to 0, so enabling this same instance again without
        // setting them runs into the zero-interval case in OnEnable.
        _fxId = 0;
        _minInterval = 0;
        _maxInterval = 0;
        _targets.Clear();
        ClearTimer();
    }

    private void ClearTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void AddTick()
    {
        if (_needRandom)
        {
            ClearTimer();
            // One-shot timer after a random delay between the two intervals; OnTick registers the
            // next one.
            _timer = Singleton<TimerEventMgr>.Instance.Add(UnityEngine.Random.Range(_minInterval, _maxInterval), OnTick, TimeType.Unscaled);

        }
        else
        {
            // Fixed-period case: this single timer is registered with _minInterval, and OnTick
            // does not replace it.
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, OnTick, 0, _minInterval, TimeType.Unscaled);
        }
    }

    private void OnTick()
    {
        _targets.Clear();

        // A missing or dead owner stops the cycle; it starts again only on the next OnEnable.
        if (_attack == null || !_attack.Actor.IsAlive)
        {
            ClearTimer();
            return;
        }

        FindTargets();

        SetBuffToTarget();
        if (_needRandom)
        {
            ClearTimer();
            _timer = Singleton<TimerEventMgr>.Instance.Add(UnityEngine.Random.Range(_minInterval, _maxInterval), OnTick, TimeType.Unscaled);
        }
    }

    private void SetBuffToTarget()
    {
        //_buffList为数组，某些被动技能添加的buff是2个，需要用数组记录
        if (Level > BuffList.Length)
        {
            // Levels start at 1; a level beyond BuffList adds nothing this cycle.
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", Id, Level));
            }

            return;
        }

        BuffConfig[] buffcfgs = BuffList[Level - 1];

        for (int m = 0; m < buffcfgs.Length; ++m)
        {
            int buffid = buffcfgs[m].id;
            if (buffcfgs[m].delay > 0)
            {
                // Only the buff id goes to the delayed callback, which looks up the level again
                // and applies to whatever _targets holds when it fires.
                Singleton<TimerEventMgr>.Instance.Add<object>(buffcfgs[m].delay, AddBuffById, buffid, TimeType.Fixed);
            }
            else
            {
                AddBuff(buffid, buffcfgs[m].level);
            }
        }
    }

    /// <summary>
    /// Applies every entry of the current level whose id matches, each with its own level.
    /// </summary>
    private void AddBuffById(object obj)
    {
        int buffId = (int)obj;
        BuffConfig[] buffcfgs = BuffList[Level - 1];
        for (int j = 0; j < buffcfgs.Length; ++j)
        {
            if (buffcfgs[j].id == buffId)
            {
                AddBuff(buffId, buffcfgs[j].level);
            }
        }
    }

    private void AddBuff(int id, int level)
    {
        for (int i = 0; i < _targets.Count; ++i)
        {
            ActorAttackState attackState = _targets[i];

            // Null entries, such as a sufferer or attacker that is not an ActorAttackState, and
            // dead actors are skipped.
            if (attackState == null || !attackState.Actor.IsAlive)
            {
                continue;
            }

            // Without IsAwaysAdd a target that already has this buff is skipped; with it the buff
            // is added again.
            Buff buff = attackState.FindBuff(id);
            if (buff != null && !IsAwaysAdd)
            {
                continue;
            }

            attackState.AddBuff(id, level, _attack);
        }
    }

    private void FindTargets()
    {
        switch (TargetType)
        {
            case AffectTarget.Self:
                {
                    _targets.Add(_attack);
                }
                break;
            case AffectTarget.Sufferer:
                {
                    _targets.Add(_attack.Sufferer as ActorAttackState);
                }
                break;
            case AffectTarget.Attacker:
                {
                    BaseAttackState attacker = _attack.Attacker;
                    // An attacker that has a Parent is replaced by that Parent before the cast.
                    if (attacker.Parent != null)
                    {
                        attacker = attacker.Parent;
                    }

                    _targets.Add(attacker as ActorAttackState);
                }
                break;
            case AffectTarget.Weakness:
                {
                    // Adds at most one actor: the one FindFrailestActor returns for the owner's
                    // camp, if any.
                    ActorBasicState weakness = Singleton<LevelManager>.Instance.FindFrailestActor(_attack.Camp);

                    if (weakness != null)
                    {
                        _targets.Add(weakness.Attack);
                    }
                }
                break;
            default:
                {
                    LevelManager levelMgr = Singleton<LevelManager>.Instance;
                    List<ActorBasicState> effectTargets = null;
                    Camp camp = _attack.Camp;
                    // Only Teammates and AllEnemies assign effectTargets in this branch.
                    if (TargetType == AffectTarget.Teammates)
                    {
                        effectTargets = levelMgr.GetActorList(camp);
                    }
                    else if (TargetType == AffectTarget.AllEnemies)
                    {
                        // AllEnemies takes the Enemy list for a Player-camp owner and the Player
                        // list for any other camp.
                        effectTargets = levelMgr.GetActorList(camp == Camp.Player ? Camp.Enemy : Camp.Player);
                    }

                    for (int i = 0; i < effectTargets.Count; ++i)
                    {
                        _targets.Add(effectTargets[i].Attack);
                    }
                }
                break;
        }
    }
}
