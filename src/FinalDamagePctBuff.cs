/*
 * Adds a stacking amount to the target's AdditionalFinalDamagePct while active. OnInit picks the
 * level's decrypted BuffValue, updates the stack count and computes the amount. OnEnable adds it
 * and remembers what was added, and OnReset and OnDisable take exactly that back out.
 */
using UnityEngine;

/// <summary>
/// 伤害减免
/// </summary>
public class FinalDamagePctBuff : Buff
{
    BuffValue[] _values;
    /// <summary>
    /// Stack count for this buff; OnDisable sets it to 0, so the next activation starts again at
    /// one stack unless the base supplies a count.
    /// </summary>
    int _overlayCount;
    float _curDamage;
    float _addedDamage;

    public FinalDamagePctBuff()
    {

    }

    public FinalDamagePctBuff(int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public BuffValue[] Values
    {
        get { return _values; }
        set
        {
            _values = value;
        }
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
    }

    public override void Encrypt()
    {
        Buff.Encrypt(_values);
    }

    public override Buff DeepClone()
    {
        return new FinalDamagePctBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        FinalDamagePctBuff buffTmp = buff as FinalDamagePctBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    protected override void OnInit()
    {
        int level = Level;
        if (level > _values.Length)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("FinalDamagePctBuff {0}, No value for level {1}", Id, Level));
            }
            level = _values.Length;
        }

        BuffValue value = Buff.Decrypt(_values[level - 1]);
        // A positive base count is taken over once and then cleared, so later inits without one
        // add a single stack.
        if (base.OverlayCount > 0)
        {
            _overlayCount = base.OverlayCount;
            base.OverlayCount = 0;
        }
        else
        {
            ++_overlayCount;
        }

        if (_overlayCount > value.maxOverlayCount)
        {
            _overlayCount = value.maxOverlayCount;
        }
        // Example: baseValue 0.1, increment 0.05 and maxOverlayCount 3 give 0.1, 0.15 and 0.2 for
        // stacks 1 to 3, and a fourth init stays at 0.2.
        _curDamage = value.baseValue + value.increment * (_overlayCount - 1);
    }

    protected override void OnReset()
    {
        // Removing _addedDamage rather than _curDamage keeps the total right when the amount
        // changed between enable and reset.
        _target.AdditionalFinalDamagePct -= _addedDamage;

        _addedDamage = 0;

        OnEnable();
    }

    protected override void OnEnable()
    {
        _target.AdditionalFinalDamagePct += _curDamage;
        _addedDamage = _curDamage;
    }

    protected override void OnDisable()
    {
        _target.AdditionalFinalDamagePct -= _addedDamage;
        _addedDamage = 0;
        _overlayCount = 0;
    }

    public override string GetDesc(int level)
    {
        if (level > _values.Length)
        {
            level = _values.Length;
        }

        BuffValue value = Buff.Decrypt(_values[level - 1]);
        float duration = GetDuration(level);
        // Absolute values are shown, so a negative base or increment prints as positive.
        return string.Format(LanUtil.GetLanStr(DescId), new object[] { Mathf.Abs(value.baseValue), Mathf.Abs(value.increment), duration, value.maxOverlayCount });
    }

    public override int OverlayCount
    {
        get
        {
            return _overlayCount;
        }
    }

    public override bool IsOverlapped
    {
        get
        {
            return true;
        }
    }

    public override int MaxOverlayCount
    {
        get
        {
            int level = Level;
            if (level > _values.Length)
            {
                level = _values.Length;
            }
            return _values[level - 1].maxOverlayCount;
        }
    }
}
