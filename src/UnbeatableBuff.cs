/*
 * Buff with no effect of its own on enable or disable; it carries only the base fields and fills
 * its description with the duration for the given level.
 */
using UnityEngine;

public class UnbeatableBuff : Buff
{
    public UnbeatableBuff() { }
    public UnbeatableBuff(int id, float[] duration, int descId, int fxId, int flag) : base(id, duration, descId, fxId, flag)
    {

    }

    public override Buff DeepClone()
    {
        return new UnbeatableBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        // Calls the base Init on the given buff directly, so no cast to UnbeatableBuff is needed.
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }
    protected override void OnEnable()
    {

    }

    protected override void OnDisable()
    {

    }
    public override string GetDesc(int level)
    {
        float duration = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), duration);
    }
}
