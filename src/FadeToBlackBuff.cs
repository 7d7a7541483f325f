/*
 * Countdown buff whose remaining time is set through InitLeftTime and reported by LeftTime; it
 * logs the countdown each tick when logging is on. When disabled it sets IsFobidResetAttribute on
 * the target and deals damage over time equal to the target's current health. TimeOffsetBuff finds
 * it on a target through BaseType and changes its remaining time.
 */
using UnityEngine;

/// <summary>
/// 倒计时给角色添加buff，倒计时结束后，BUFF持续时间结束的同时杀死当前角色
/// 倒计时BUFF，不会产生掉血
/// 持续时间结束该角色必定死亡
/// </summary>
public class FadeToBlackBuff : Buff
{
    private float _initLeftTime;   //剩余的持续时间
    public FadeToBlackBuff() { }
    public FadeToBlackBuff(int id, float[] duration,  int descId, int fxId, int flag)
        : base(id, duration,  descId, fxId, flag)
    {

    }

    public override BuffType BaseType
    {
        get { return BuffType.FadeToBlackBuff; }
    }

    protected override void OnInit()
    {
        // Zeroed on every init; only InitLeftTime gives it a real value.
        _initLeftTime = 0;
    }

    public override float LeftTime
    {
         get { return _initLeftTime; }
    }

    protected override void InitLeftTime(float initLeftTime)
    {
        _initLeftTime = initLeftTime;
    }

    public override Buff DeepClone()
    {
        return new FadeToBlackBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        FadeToBlackBuff source = buff as FadeToBlackBuff;
        source.Init(Id, Duration, DescId, FxId, Flag);
    }


    protected override void OnTick(float delta)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("{0} 死亡倒计时:{1}s time:{2}", TargetCharName, Mathf.CeilToInt(DurationLeft), Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    protected override void OnEnable()
    {
       
    }

    protected override void OnDisable()
    {
        // The flag is set before OnDOT runs, which is passed the target's full current Health as
        // the amount.
        _target.Actor.SpecialState.IsFobidResetAttribute = true;//禁止属性相关的重置操作
        ActorBasicState targetActor = _target.Actor;
        float curhp = targetActor.Health;
        targetActor.OnDOT(_caster, curhp, false, ActorBasicState.HpChangeMiscType.Default);//会产生数字飘血
    }

    public override bool IsOverlapped
    {
        get { return true; }
    }
}
