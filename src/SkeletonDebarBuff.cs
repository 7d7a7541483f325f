/*
 * While active, puts the target in the debar state, which BleedRecoverHpBuff and
 * CharAttributeOffsetBuff check before acting, and clears it on disable. OnEnable sets the
 * remaining duration from the level's SkeletonTime, longer when the caster died suddenly. OnTick
 * only logs the countdown.
 */
using UnityEngine;

/// <summary>
/// 骨骼禁锢buff
/// </summary>
public class SkeletonDebarBuff : Buff
{
    SkeletonTime[] _values;
    /// <summary>
    /// The level's time entry, or a default struct when the level is past the table, which makes
    /// the computed duration zero.
    /// </summary>
    SkeletonTime _recoverRatio;

    /// <summary>
    /// Only OnEnable writes and reads this value.
    /// </summary>
    float _leftTime;

    public SkeletonDebarBuff()
    {

    }

    public SkeletonDebarBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public SkeletonTime[] Values
    {
        get { return _values; }
        set
        {
            _values = value;
        }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDebarBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDebarBuff buffTmp = buff as SkeletonDebarBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values)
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
                UnityEngine.Debug.LogWarning(string.Format("SkeletonDebarBuff {0}, No _value for level {1}", Id, Level));
            }
            _recoverRatio = new SkeletonTime();
        }
        else
        {
            _recoverRatio = _values[Level - 1];
        }
    }

    protected override void OnEnable()
    {
        //是否突然死亡
        bool isSuddenDie = _caster.Actor.IsSuddenDie;
        // Example: time 4 and timeSuddenPct 0.5 give 6 seconds after a sudden death of the caster,
        // and 4 otherwise.
        float suddenPct = isSuddenDie ? _recoverRatio.timeSuddenPct : 0f;

        _leftTime = _recoverRatio.time * (1 + suddenPct);

        // Replaces the configured duration with the computed one for this activation.
        ResetLeftTime(_leftTime);

        _target.Actor.ActorStateProxy.SetDebar(true);

        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}中了灵魂禁锢效果 总时间：{1} 基础时间:{2} 突然死亡加成系数:{3} 突然死亡:{4} time:{5}",TargetCharName,_leftTime,_recoverRatio.time,suddenPct,isSuddenDie,TimeManager.Instance.SystemTimeInt));
        }
    }

    protected override void OnDisable()
    {
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}解除灵魂禁锢", TargetCharName));
        }

        _target.Actor.ActorStateProxy.SetDebar(false);
    }

    protected override void OnTick(float delta)
    {

        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}解除禁锢倒计时:{1}", TargetCharName, DurationLeft));
        }
    }

    public override bool IsOverlapped
    {
        get
        {
            return true;
        }
    }
}
