/*
 * Reference-counts overlapping requests for hold, freeze, stun, speed up and slow down on one
 * actor, and forwards to ActorSpecialState only when a count crosses zero. Speed changes are kept
 * as the largest active speed-up and smallest active slow-down, and their product becomes the
 * actor's Speed. Each enable must be matched by a disable (or a speed of exactly 1 to remove), and
 * Init zeroes every count, warning in debug builds about leftovers.
 */
using UnityEngine;

public class ActorStateProxy
{
    public enum State
    {
        Hold,   //禁锢
        Freeze, //冰冻
        Stun,   //眩晕

        //Speed Up
        SpeedUp,

        //Slow Down
        SlowDown,

        Max,
    }

    private ActorBasicState _actor;

    /// <summary>
    /// One counter per State value below Max, indexed by casting the enum.
    /// </summary>
    private int[] _states = new int[(int)State.Max];

    /// <summary>
    /// Multipliers where 1 means nothing is active.
    /// </summary>
    private float _maxSpeed = 1f;
    private float _minSpeed = 1f;

    public ActorStateProxy(ActorBasicState actor)
    {
        _actor = actor;
    }

    public void Init()
    {
        
        for (int i = 0, length = (int) State.Max; i < length; i++)
        {
            if (_states[i] != 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("ActorStateProxy actorState:{0} not clear", (State)i));
                }
            }

            _states[i] = 0;
        }

        _maxSpeed = 1f;
        _minSpeed = 1f;
    }

    /// <summary>
    /// 加速状态：使用value最大值
    /// </summary>
    public void SetSpeedUp(float speed)
    {
        // A value above 1 adds one speed-up and a value of exactly 1 removes one, while a value
        // below 1 is rejected. The max is never lowered while any speed-up remains. Example: add
        // 1.5, add 1.2 gives count 2 and max 1.5; one removal leaves count 1 and max 1.5; the next
        // leaves 0 and max 1.
        if (speed < 1f)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Speed up: invalid speed {0}!", speed));
            }

            return;
        }

        UpdateStateValue(State.SpeedUp, speed > 1f);

        if (_states[(int)State.SpeedUp] == 0)
        {
            _maxSpeed = 1f;        
        }
        else
        {
            if (speed > _maxSpeed)
            {
                _maxSpeed = speed;
            }
        }

        UpdateSpeed();

        if (Global.LOG)
        {
            int count = _states[(int)State.SpeedUp];
            float speedResult = _actor.SpecialState.Speed;

            Debug.Log(string.Format("{0} Speed up, count:{1}, speed:{2}, maxSpeed:{3}, minSpeed:{4}, actorCurSpeed:{5}"
                , (speed > 1f ? "Add" : "Remove"), count, speed, _maxSpeed, _minSpeed, speedResult));
        }
    }

    /// <summary>
    /// 减速状态：使用value最小值
    /// </summary>
    public void SetSlowDown(float speed)
    {
        // Mirror of SetSpeedUp: a value below 1 adds, exactly 1 removes, and the minimum resets to
        // 1 only when the count reaches 0.
        if (speed > 1f)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Slow down: invalid speed {0}!", speed));
            }

            return;
        }

        UpdateStateValue(State.SlowDown, speed < 1f);

        if (_states[(int)State.SlowDown] == 0)
        {
            _minSpeed = 1f;    
        }
        else
        {
            if (speed < _minSpeed)
            {
                _minSpeed = speed;
            }
        }

        UpdateSpeed();

        if (Global.LOG)
        {
            int count = _states[(int)State.SlowDown];
            float speedResult = _actor.SpecialState.Speed;

            Debug.Log(string.Format("{0} Slow down, count:{1}, speed:{2}, maxSpeed:{3}, minSpeed:{4}, actorCurSpeed:{5}"
                , (speed < 1f ? "Add" : "Remove"), count, speed, _maxSpeed, _minSpeed, speedResult));
        }
    }

    private void UpdateSpeed()
    {
        // Example: max 1.5 and min 0.5 give 0.75.
        float speed = _maxSpeed * _minSpeed;

        ActorSpecialState specialState = _actor.SpecialState;

        if (specialState.Speed != speed)
        {
            specialState.Speed = speed;
        }
    }

    public void SetStun(bool isEnable)
    {
        // Forwards only on a 0-to-1 or 1-to-0 transition; with two stuns active, removing one
        // makes no call.
        bool isStateStun = UpdateStateValue(State.Stun, isEnable);

        if (isStateStun)
        {
            _actor.SpecialState.SetStun(_states[(int)State.Stun] > 0);
        }
    }

    /// <summary>
    /// 冻结状态
    /// </summary>
    public void SetFreeze(bool isEnable)
    {
        bool isStateFreezed = UpdateStateValue(State.Freeze, isEnable);

        if (isStateFreezed)
        {
            _actor.SpecialState.SetFreeze(_states[(int)State.Freeze] > 0);
        }
    }

    /// <summary>
    /// 禁锢状态
    /// </summary>
    public void SetHold(bool isEnable)
    {
        bool isStateHold = UpdateStateValue(State.Hold, isEnable);

        if (isStateHold)
        {
            _actor.SpecialState.SetHold(_states[(int)State.Hold] > 0);
        }
    }

    /// <summary>
    /// These pass straight through without counting, so the last call wins.
    /// </summary>
    public void SetDebar(bool isDebar)
    {
        _actor.SpecialState.IsDebar = isDebar;
    }

    public void SetNegativeBuffEnable(bool isEnable)
    {
        _actor.SpecialState.IsNegativeBuffEnable = isEnable;
    }

    public void SetEnbaleHurtRecoverHp(bool isEnable)
    {
        _actor.SpecialState.IsEnbaleHurtRecoverHp = isEnable;
    }

    public void SetFixed(bool isFixed)
    {
        _actor.SpecialState.IsFixed = isFixed;
    }

    /// <summary>
    /// Returns whether the enabled state flipped. A removal at count 0 is refused and returns
    /// false, so counts never go negative. Example: count 1 and disable gives 0, so it returns
    /// true.
    /// </summary>
    private bool UpdateStateValue(State state, bool isEnable)
    {
        int curValue = _states[(int)state];

        if (!isEnable && curValue == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} state is miss match!",state));
            }
            return false;
        }

        int newValue = curValue + (isEnable ? 1 : -1);
        _states[(int)state] = newValue;
        bool prevStateEnabled = curValue > 0;
        bool curStateEnabled = newValue > 0;

        return prevStateEnabled != curStateEnabled;
    }
}
