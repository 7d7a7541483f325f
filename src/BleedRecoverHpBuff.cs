/*
 * Each tick drains a share of the target's maximum health and spreads healing over the target's
 * camp. OnInit picks the share by buff level. The drain is skipped while the target carries the
 * debar state that SkeletonDebarBuff sets. The amount actually drained is split by the camp's
 * live-actor count and capped at half the drain. That amount then goes to each living non-skeleton
 * actor in the camp.
 */
using UnityEngine;

public class BleedRecoverHpBuff : Buff
{
    /// <summary>
    /// Per-level drain ratios; OnInit reads entry Level - 1 into _loseHpRatio.
    /// </summary>
    float[] _value;

    /// <summary>
    /// 失血 按次数结算
    /// </summary>
    float _loseHpRatio;

    public BleedRecoverHpBuff()
    {

    }

    public BleedRecoverHpBuff(int id, float[] duration, int descId, int fxId, int flag, float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public override Buff DeepClone()
    {
        return new BleedRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        BleedRecoverHpBuff buffTmp = buff as BleedRecoverHpBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    public float[] Value
    {
        get { return _value; }
        set
        {
            _value = value;
        }
    }

    protected override void OnInit()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("BleedRecoverHpBuff {0}, No _value for level {1}", Id, Level));
            }
            // A level past the table's end leaves the ratio at zero, so each tick then drains and
            // heals nothing.
            _loseHpRatio = 0;
        }
        else
        {
            _loseHpRatio = _value[Level - 1];
        }
    }

    protected override void OnTick(float delta)
    {
        bool isDebar = _target.Actor.SpecialState.IsDebar;
        if (isDebar)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0}被灵魂禁锢 无法触发苦痛再生效果", TargetCharName));
            }

            return;
        }

        //失血
        float actorHp = _target.Actor.Health;
        // The drain is capped at current health. Example: MaxHealth 1000 and ratio 0.1 give 100,
        // but with 60 health left only 60 is drained.
        float calcLostValue = _loseHpRatio * _target.Actor.MaxHealth;
        float realLostValue = actorHp < calcLostValue ? actorHp : calcLostValue;
        _target.Actor.OnDOT(_caster, realLostValue, false, ActorBasicState.HpChangeMiscType.Default);

        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}触发苦痛再生效果 失去血量:{1}  灵骸血量上限：{2} 掉血比例:{3} time:{4}", TargetCharName, realLostValue, _target.Actor.MaxHealth, _loseHpRatio, TimeManager.Instance.SystemTimeInt));
        }

        var levelMgr = Singleton<LevelManager>.Instance;
        var actorList = levelMgr.GetActorList(_target.Camp);
        var actorCount = levelMgr.GetLiveActorCount(_target.Camp);
        if (actorCount > 0)
        {
            // Continuing the example with 60 drained: 3 live actors give 20 each, under the 30
            // cap. A single live actor would get 60, cut to 30.
            var pctHp = realLostValue / actorCount;
            //苦痛再生掉血所有存活角色共同平摊，并回复给自身，回血最大值不超过本次损失量的50%
            var calcHp = Mathf.Min(pctHp, realLostValue * 0.5f);

            for (int j = 0; j < actorList.Count; j++)
            {
                // The heal goes to each listed actor that passes this check, so the target itself
                // receives a share when it is alive and not a skeleton.
                var evn = actorList[j];
                //骨骼忽略不结算
                if (evn.FormType == FormType.Skeleton || !evn.IsAlive)
                {
                    continue;
                }

                if (Global.LOG)
                {
                    UnityEngine.Debug.Log(string.Format("苦痛再生为camp:{0}角色:{1},加血:{2} time:{3}",evn.Attack.Camp, evn.Id, calcHp,TimeManager.Instance.SystemTimeInt));
                }

                evn.ModifyHealth(calcHp, false);
            }
        }
    }
}
