/// <summary>
/// Counts down a button lock in whole seconds against TimeManager.SystemTime. ResetTime clamps
/// negative input to 0 and stores a deadline, and UpdateCD, called by the owner, recomputes the
/// rest as a truncated int, stopping once it reaches 0. For example, resetting with 5 at time 100
/// gives a deadline of 105, and an update at 102.7 leaves LockTime 2.
/// </summary>
public class LockBtnCD
{
    private LockBtnType _type;
    private int _lockTime;
    private float _lastTime;

    public LockBtnCD(LockBtnType type, int time)
    {
        _type = type;
        ResetTime(time);
    }

    public void ResetTime(int time)
    {
        _lockTime = time;
        if (_lockTime < 0)
        {
            _lockTime = 0;
        }
        _lastTime = _lockTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateCD()
    {
        if (_lockTime > 0)
        {
            _lockTime = (int)UnityEngine.Mathf.Max(0f, _lastTime - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    public int LockTime
    {
        get
        {
            return _lockTime;
        }
    }


    public LockBtnType BtnType
    {
        get
        {
            return _type;
        }
    }
}
