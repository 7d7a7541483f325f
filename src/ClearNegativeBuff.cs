/*
 * Buff that alternates a waiting interval with an active window. When the window opens it clears
 * the target's buffs flagged Negative and calls SetNegativeBuffEnable(true); when the window
 * closes it calls SetNegativeBuffEnable(false). OnInit picks this level's interval and duration;
 * OnTick counts down the interval, opens the window, counts down the duration, then restarts the
 * interval. With a zero interval the window opens at once in OnEnable or OnReset and does not
 * reopen on its own after it closes.
 */
using UnityEngine;

public class ClearNegativeBuff : Buff
{
    public struct NegativeTime
    {
        public float interval;
        public float duration;
    }

    private NegativeTime[] _values;
    private NegativeTime _buffValue;

    private float _intervalLeft;//间隔时间
    private float _durationLeft;//持续时间

    public ClearNegativeBuff() { }

    public ClearNegativeBuff(int id, float[] duration, int descId, int fxId, int flag, NegativeTime[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public NegativeTime[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone()
    {
        return new ClearNegativeBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        ClearNegativeBuff source = buff as ClearNegativeBuff;
        source.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, NegativeTime[] values)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
    }

    protected override void OnInit()
    {
        // Levels start at 1; a level past the table uses a zeroed entry, so both interval and
        // duration are 0.
        if (Level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("ClearNegativeBuff {0}, No _value for level {1}", Id, Level));
            }
            _buffValue = new NegativeTime();
        }
        else
        {
            _buffValue = _values[Level - 1];
        }

        _intervalLeft = _buffValue.interval;
        // A positive interval starts the buff in the waiting phase, so no window time is counted
        // yet.
        _durationLeft = _buffValue.interval > 0 ? 0 : _buffValue.duration;
    }

    protected override void OnEnable()
    {
        // Only a zero interval opens the window here; otherwise OnTick opens it when the countdown
        // runs out.
        if (_intervalLeft == 0)
        {
            _durationLeft = _buffValue.duration;

            EnableNegativeBuff();
        }
    }

    protected override void OnReset()
    {
        if (_intervalLeft == 0)
        {
            _durationLeft = _buffValue.duration;

            EnableNegativeBuff();
        }
    }

    protected override void OnDisable()
    {
        DisableNegativeBuff();
    }

    protected override void OnTick(float delta)
    {
        if (_intervalLeft > 0)
        {
            // Example: interval 3, duration 2, ticks of 1. After three ticks _intervalLeft reaches
            // 0, the window opens and the same tick already takes 1 off the duration; the fourth
            // tick closes it and sets the interval back to 3.
            _intervalLeft -= delta;

            // The window opens on the tick the interval runs out, including when it lands on
            // exactly zero.
            if (_intervalLeft <= 0)
            {
                _durationLeft = _buffValue.duration;

                EnableNegativeBuff();
            }
        }

        if (_durationLeft > 0)
        {
            _durationLeft -= delta;

            if (_durationLeft <= 0)
            {
                _intervalLeft = _buffValue.interval;

                DisableNegativeBuff();
            }
        }
    }

    private void EnableNegativeBuff()
    {
        _target.ClearBuff(BuffFlag.Negative);
        _target.Actor.ActorStateProxy.SetNegativeBuffEnable(true);
    }

    private void DisableNegativeBuff()
    {
        _target.Actor.ActorStateProxy.SetNegativeBuffEnable(false);
    }

    public override bool IsOverlapped
    {
        get { return false; }
    }

    /// <summary>
    /// A level above the table is clamped to the last entry, and that entry's window duration is
    /// placed into the description.
    /// </summary>
    public override string GetDesc(int level)
    {
        if (level > _values.Length)
        {
            level = _values.Length;
        }

        float duration = _values[level - 1].duration;
        return string.Format(LanUtil.GetLanStr(DescId), duration);
    }
}
