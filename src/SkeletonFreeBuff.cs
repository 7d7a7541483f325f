/*
 * While active, raises the target's AdditionalMpCostRatio by MpCostRatio, then lowers it by the
 * same amount on disable. OnInit sets the remaining duration from the level's SkeletonTime,
 * extended when the caster died suddenly. OnTick only logs the countdown.
 */
using UnityEngine;
/// <summary>
/// 灵魂释放
/// </summary>
public class SkeletonFreeBuff : Buff
{

    /// <summary>
    /// {time:0,timeSuddenPct:0}
    /// </summary>
    SkeletonTime[] _values;

    /// <summary>
    /// Entry Level - 1 of _values, or a zeroed struct past the table, which gives zero duration.
    /// </summary>
    SkeletonTime _buffValue;

    /// <summary>
    /// 沉默时 敌人技法消耗比例
    /// </summary>
    float _mpCostRatio;

    public SkeletonFreeBuff()
    {

    }

    public SkeletonFreeBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values, float mpCostRatio)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
        _mpCostRatio = mpCostRatio;
    }

    /// <summary>
    /// Read by both OnEnable and OnDisable, so set it before the buff is enabled.
    /// </summary>
    public float MpCostRatio
    {
        get { return _mpCostRatio; }
        set
        {
            _mpCostRatio = value;
        }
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
        return new SkeletonFreeBuff(Id, Duration, DescId, FxId, Flag, _values,_mpCostRatio);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonFreeBuff buffTmp = buff as SkeletonFreeBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values,_mpCostRatio);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values, float mpCostRatio)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _mpCostRatio = mpCostRatio;
    }

    protected override void OnInit()
    {
        if (Level > _values.Length)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("SkeletonFreeBuff {0}, No _value for level {1}", Id, Level));
            }
            _buffValue = new SkeletonTime();
        }
        else
        {
            _buffValue = _values[Level - 1];
        }
        //是否突然死亡
        bool isSuddenDie = _caster.Actor.IsSuddenDie;
        // Example: time 5 and timeSuddenPct 0.2 give 6 seconds when the caster died suddenly, and
        // 5 otherwise.
        float suddenPct = isSuddenDie ? _buffValue.timeSuddenPct : 0f;

        float time = _buffValue.time * (1 + suddenPct);

        // Unlike SkeletonDebarBuff, the duration is set here in OnInit rather than in OnEnable.
        ResetLeftTime(time);
        if (Global.DEBUG)
        {
            UnityEngine.Debug.Log(string.Format("{0}中了灵魂释放效果 被沉默 总时间：{1} 基础时间:{2} 突然死亡加成系数:{3} 突然死亡:{4} time:{5}", TargetCharName, time, _buffValue.time, suddenPct, isSuddenDie, TimeManager.Instance.SystemTimeInt));
        }
    }

    /// <summary>
    /// The same _mpCostRatio is subtracted in OnDisable, so changing MpCostRatio while the buff is
    /// active leaves the difference on the target.
    /// </summary>
    protected override void OnEnable()
    {
        //增加沉默
        _target.Actor.AdditionalMpCostRatio += _mpCostRatio; 
    }

    protected override void OnDisable()
    {
        //减少沉默
        _target.Actor.AdditionalMpCostRatio -= _mpCostRatio; 
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}解除沉默", TargetCharName));
        }
    }

    protected override void OnTick(float delta)
    {
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}解除沉默倒计时:{1}", TargetCharName, DurationLeft));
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
