/*
 * On enable, deals damage equal to the target's current health through OnDOT, with its boolean
 * flag set, unlike the other OnDOT calls here. Nothing is done on disable or per tick.
 */
using UnityEngine;

/// <summary>
/// 骨骼表现突然死亡
/// </summary>
public class SkeletonSuddenDieBuff : Buff
{
    public SkeletonSuddenDieBuff()
    {

    }

    public SkeletonSuddenDieBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    {

    }

    public override Buff DeepClone()
    {
        return new SkeletonSuddenDieBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonSuddenDieBuff buffTmp = buff as SkeletonSuddenDieBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable()
    {
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}突然死亡 time:{1}", TargetCharName, TimeManager.Instance.SystemTimeInt));
        }

        // Health is read just before the call, so the damage matches whatever the target has left
        // at that moment.
        var actorHp = _target.Actor.Health;

        _target.Actor.OnDOT(_caster, actorHp, true, ActorBasicState.HpChangeMiscType.Default);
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
