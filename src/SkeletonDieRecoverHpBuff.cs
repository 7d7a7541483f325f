/*
 * On enable, heals the target by a random fraction of its maximum health. The fraction's bounds
 * come from the level's RecoverHpRatio, and each bound is raised by its own sudden-death
 * percentage when the caster died suddenly.
 */
using UnityEngine;
/// <summary>
/// 骨骼死亡恢复生命
/// </summary>
public class SkeletonDieRecoverHpBuff : Buff
{
    /// <summary>
    /// min and max are fractions of the target's maximum health; the two SuddenPct fields scale
    /// them by 1 + pct.
    /// </summary>
    public struct RecoverHpRatio
    {
        public float min;
        public float minSuddenPct;
        public float max;
        public float maxSuddenPct;

        public RecoverHpRatio(float min,float minSuddenPct, float max, float maxSuddenPct)
        {
            this.min = min;
            this.minSuddenPct = minSuddenPct;
            this.max = max;
            this.maxSuddenPct = maxSuddenPct;
        }
    }

    RecoverHpRatio[] _values;

    RecoverHpRatio _recoverRatio;

    public SkeletonDieRecoverHpBuff()
    {

    }

    public SkeletonDieRecoverHpBuff(int id, float[] duration, int descId, int fxId, int flag, RecoverHpRatio[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public RecoverHpRatio[] Values
    {
        get { return _values; }
        set
        {
            _values = value;
        }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDieRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDieRecoverHpBuff buffTmp = buff as SkeletonDieRecoverHpBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, RecoverHpRatio[] values)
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
                UnityEngine.Debug.LogWarning(string.Format("SkeletonDieRecoverHpBuff {0}, No _value for level {1}", Id, Level));
            }
            // A zeroed struct makes both bounds 0, so the heal is 0.
            _recoverRatio = new RecoverHpRatio();
        }
        else
        {
            _recoverRatio = _values[Level - 1];
        }
    }

    protected override void OnEnable()
    {
        // Runs once per enable; there is no tick, and disable undoes nothing.
        RecoverRandomHp(_caster);
    }

    protected override void OnDisable()
    {

    }

    void RecoverRandomHp(ActorAttackState caster)
    {
        //是否突然死亡
        bool isSuddenDie = caster.Actor.IsSuddenDie;
        // Example: min 0.1, max 0.2 and both sudden percentages 0.5 give bounds 0.15 and 0.3 after
        // a sudden death. With target MaxHealth 1000 the heal falls between 150 and 300.
        float curMinPct = isSuddenDie ? _recoverRatio.minSuddenPct : 0;
        float curMaxPct = isSuddenDie ? _recoverRatio.maxSuddenPct : 0;

        float minPct = _recoverRatio.min * (1 + curMinPct);
        float maxPct = _recoverRatio.max * (1 + curMaxPct);

        // UnityEngine.Random.Range with float arguments can return either bound itself.
        float randomPct = UnityEngine.Random.Range(minPct, maxPct);

        float hp = randomPct * _target.Actor.MaxHealth;

        if (Global.DEBUG)
        {
            UnityEngine.Debug.Log(string.Format("{0} 恢复血量:{1} 突然死亡:{2} time:{3} min:{4} max:{5} randomResult:{6} actorMaxHp:{7}", TargetCharName, hp, isSuddenDie, TimeManager.Instance.SystemTimeInt,minPct,maxPct,randomPct,_target.Actor.MaxHealth));
        }

        _target.Actor.ModifyHealth(hp, false);
    }

    public override bool IsOverlapped
    {
        get
        {
            return true;
        }
    }
}
