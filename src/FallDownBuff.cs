/*
 * On enable, forces each living, non-skeleton actor in the target's camp that is floating to fall.
 * Nothing happens on disable or per tick, so the effect is a single pass over the camp's actor
 * list at the moment the buff turns on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 浮空到底
/// </summary>
public class FallDownBuff : Buff
{
    public FallDownBuff()
    {

    }

    public FallDownBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    {

    }

    public override Buff DeepClone()
    {
        return new FallDownBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        FallDownBuff buffTmp = buff as FallDownBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable()
    {
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}触发浮空到底效果", TargetCharName));
        }

        List<ActorBasicState> actorList = Singleton<LevelManager>.Instance.GetActorList(_target.Camp);
        for (int j = 0; j < actorList.Count; j++)
        {
            var actorBasicState = actorList[j];
            // Skeleton-form and dead actors are skipped, the same filter BleedRecoverHpBuff uses
            // for its heal.
            if (actorBasicState.FormType == FormType.Skeleton || !actorBasicState.IsAlive)
            {
                continue;
            }

            //浮空目标强制落地
            if (actorBasicState.IsFloating)
            {
                actorBasicState.SetForceFallDwon();
            }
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
