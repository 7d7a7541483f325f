/*
 * Passive skill that calls AddBuff each time its owner's attack lands a plain hit (HitType.Hit) on
 * a sufferer whose actor has IsCritHurt set. It subscribes to the attack's OnHitEvent in OnEnable
 * and unsubscribes in OnDisable.
 */
using UnityEngine;

public class CritDamageSkill : PassiveSkill {

    public CritDamageSkill() : base() { }
    public CritDamageSkill(int id, bool isAwaysAdd, AffectTarget targetType, int descId, int nameId, BuffConfig[][] buffList, float delay, ActiveType enableType)
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
    {
        // Debug-only checks: the Attacker target type and a delay combined with the Sufferer
        // target type are warned about, not rejected.
        if (Global.DEBUG && targetType == AffectTarget.Attacker)
        {
            Debug.LogWarning(string.Format("CritDamageSkill: invalid Target type {0}!", targetType));
        }

        if (Global.DEBUG && targetType == AffectTarget.Sufferer && delay > 0)
        {
            Debug.LogWarning("CritDamageSkill: can't delay when target type is Sufferer!");
        }
    }

    /// <summary>
    /// Used by DeepClone; it passes the source's base-class values to the base constructor, and
    /// this class adds no fields of its own.
    /// </summary>
    protected CritDamageSkill(CritDamageSkill source)
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
    {
    }

    public override PassiveSkill DeepClone()
    {
        return new CritDamageSkill(this);
    }

    protected override void OnEnable()
    {
        _attack.OnHitEvent += OnHit;
    }

    protected override void OnDisable()
    {
        _attack.OnHitEvent -= OnHit;
    }

    private void OnHit(BaseAttackState attack, HitType hitType)
    {
        // Misses and every other hit type are ignored.
        if (hitType != HitType.Hit || _attack == null)
        {
            return;
        }

        ActorAttackState target = _attack.Sufferer as ActorAttackState;
        if (target != null && target.Actor.IsCritHurt)
        {
            AddBuff();
        }
    }

    public override string GetDesc(int level)
    {
        return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
    }
}
