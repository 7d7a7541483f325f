/*
 * Deals damage to the target scaled by the caster's maximum health, shared out over the target
 * camp's live actors and capped by the target's own maximum health. Both the total and the cap
 * grow when the caster died suddenly. A hit that would kill the target is put off half a second on
 * an unscaled timer and only lands if the buff is still enabled then.
 */
using UnityEngine;

/// <summary>
/// 骨骼死亡buff
/// </summary>
public class SkeletonDieBuff : Buff
{
    public struct SkeletonHurt
    {
        /// <summary>
        /// 真实伤害百分比
        /// </summary>
        public float hurtPct;
        /// <summary>
        /// 突然死亡时 需要加上百分比
        /// </summary>
        public float hurtSuddenPct;
        /// <summary>
        /// 伤害上限
        /// </summary>
        public float maxHurtPct;
        public float maxHurtSuddenPct;

        public SkeletonHurt(float hurtPct, float hurtSuddenPct,float maxHurtPct,float maxHurtSuddenPct)
        {
            this.hurtPct = hurtPct;
            this.hurtSuddenPct = hurtSuddenPct;
            this.maxHurtPct = maxHurtPct;
            this.maxHurtSuddenPct = maxHurtSuddenPct;
        }
    }

    /// <summary>
    /// Per-level values; OnInit copies entry Level - 1 into _hurtRatio, or a zeroed struct past the
    /// table, which makes the damage zero.
    /// </summary>
    SkeletonHurt[] _values;

    SkeletonHurt _hurtRatio;

    /// <summary>
    /// Damage computed in OnEnable and reused by the delayed callback.
    /// </summary>
    float _hurt;

    public SkeletonDieBuff()
    {

    }

    public SkeletonDieBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonHurt[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public SkeletonHurt[] Values
    {
        get { return _values; }
        set
        {
            _values = value;
        }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDieBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDieBuff buffTmp = buff as SkeletonDieBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonHurt[] values)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
    }

    protected override void OnInit()
    {
        if (Level > _values.Length)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("SkeletonDieBuff {0}, No _value for level {1}", Id, Level));
            }
            _hurtRatio = new SkeletonHurt();
        }
        else
        {
            _hurtRatio = _values[Level - 1];
        }
    }

    protected override void OnEnable()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        //存活数量
        int actorCount = levelMgr.GetLiveAcotrCountEx(_target.Camp);
        // An empty camp ends here, which also keeps the division below from dividing by zero.
        if (actorCount == 0)
        {
            return;
        }

        ActorBasicState caster = _caster.Actor;

        //是否突然死亡
        bool isSuddenDie = caster.IsSuddenDie;

        // Example: caster MaxHealth 1000 and hurtPct 0.3 give 300, raised to 450 with
        // hurtSuddenPct 0.5 after a sudden death.
        float totalHp = _hurtRatio.hurtPct * caster.MaxHealth * (1 + (isSuddenDie ? _hurtRatio.hurtSuddenPct : 0));
        
        //伤害传递最高为陪葬者血量上限
        float maxHurt = _target.Actor.MaxHealth * _hurtRatio.maxHurtPct * (1 + (isSuddenDie ? _hurtRatio.maxHurtSuddenPct : 0));

        // Continuing: 300 over 3 live actors is 100, and a target MaxHealth of 800 with maxHurtPct
        // 0.1 caps it at 80.
        _hurt = Mathf.Min(totalHp / (actorCount), maxHurt);

        float actorHp = _target.Actor.Health;

        // With 80 damage, a target at 70 health takes the delayed path, while one at 90 is hit at
        // once.
        if (_hurt >= actorHp)
        {
            //为了防止表现同归于尽,需要延迟
            float delay = 0.5f;

            TimerEventMgr.Instance.Add(delay, new Callback(OnDelayModify), TimeType.Unscaled);
        }
        else
        {
            _target.Actor.OnDOT(_caster, _hurt, false, ActorBasicState.HpChangeMiscType.SkeletonHurt);

            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0}中了同归于尽效果,掉血:{1} 突然死亡:{2} time:{3} ", TargetCharName, MathUtil.RoundToInt(_hurt), isSuddenDie, TimeManager.Instance.SystemTimeInt));
            }
        }
    }

    void OnDelayModify()
    {
        // If the buff ended during the wait, the lethal damage is dropped.
        if (!IsEnabled)
        {
            return;
        }

        _target.Actor.OnDOT(_caster, _hurt, false, ActorBasicState.HpChangeMiscType.SkeletonHurt);

        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}中了同归于尽效果,掉血:{1} time:{2} 被炸死 ", TargetCharName, MathUtil.RoundToInt(_hurt), TimeManager.Instance.SystemTimeInt));
        }
    }

    protected override void OnDisable()
    {

    }

    public override bool IsOverlapped
    {
        get
        {
            return true;
        }
    }
}
