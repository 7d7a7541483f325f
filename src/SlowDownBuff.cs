/*
 * Per-level speed multiplier applied through the target's ActorStateProxy: a value above 1 goes to
 * SetSpeedUp, a value below 1 to SetSlowDown, and disabling sets that same side back to 1.
 * _curValue records which side was used, and OnReset disables and then re-enables so that a
 * changed level takes effect.
 */
using UnityEngine;


public class SlowDownBuff : Buff
{
    private float[] _value;
    /// <summary>
    /// 1.0 while nothing is applied; OnDisable then resets the slow-down side.
    /// </summary>
    private float _curValue = 1.0f;

    public SlowDownBuff() { }
    public SlowDownBuff(int id, float[] duration, int descId, int fxId, int flag, float[] value) : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone()
    {
        return new SlowDownBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        SlowDownBuff target = buff as SlowDownBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset()
    {
        OnDisable();
        OnEnable();
    }
    protected override void OnEnable()
    {
        // Levels start at 1; a level past the table or a value of exactly 1 applies nothing.
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("SlowDownBuff {0}, Invalid level {1}", Id, Level));
            }
            return;
        }

        float value = _value[Level - 1];
        if (value == 1.0f)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("SlowDownBuff {0},Invalid Value 1", Id));
            }
            return;
        }
        _curValue = value;

        ActorStateProxy stateProxy = _target.Actor.ActorStateProxy;
        // Example: 1.2 leads to SetSpeedUp(1.2); 0.7 leads to SetSlowDown(0.7).
        if (_curValue > 1.0f)
        {
            stateProxy.SetSpeedUp(_curValue);
        }
        else
        {
            stateProxy.SetSlowDown(_curValue);
        }
    }

    protected override void OnDisable()
    {

        ActorStateProxy stateProxy = _target.Actor.ActorStateProxy;
        if (_curValue > 1.0f)
        {
            stateProxy.SetSpeedUp(1.0f);
        }
        else
        {
            stateProxy.SetSlowDown(1.0f);
        }
        _curValue = 1.0f;
    }

    public override string GetDesc(int level)
    {
        float duration = GetDuration(level);
        // The first argument is the distance from 1: 0.7 gives about 0.3 and 1.2 gives about 0.2;
        // a level past the table gives 0.
        return string.Format(LanUtil.GetLanStr(DescId), Value.Length >= level ? Mathf.Abs(1 - Value[level - 1]) : 0, duration);
    }
}
