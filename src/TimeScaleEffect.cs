using UnityEngine;

/// <summary>
/// The slow motion of EffectManager.SlowTime, run from its Update: the time scale goes to the slow value
/// (over lerpTime when enterLerp, else at once), stays there for the delay, then goes back to the scale it
/// had before (over lerpTime when exitLerp). Counted in real seconds, since the scale slows the game clock,
/// and held while the game is paused.
/// </summary>
public class TimeScaleEffect
{
    private enum Phase { Enter, Hold, Exit }

    private bool _isEnabled;
    private Phase _phase;
    private float _elapsed;
    private float _normalScale = 1f;
    private float _slowScale;
    private float _lerpTime;
    private float _delay;
    private bool _enterLerp;
    private bool _exitLerp;

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public void Start(float timeScale, float lerpTime, float delay, bool enterLerp, bool exitLerp)
    {
        // A new slow motion over a running one keeps the scale from before the first.
        if (!_isEnabled)
        {
            _normalScale = Singleton<TimeManager>.Instance.TimeScale;
        }
        _slowScale = timeScale;
        _lerpTime = lerpTime;
        _delay = delay;
        _enterLerp = enterLerp;
        _exitLerp = exitLerp;
        _phase = Phase.Enter;
        _elapsed = 0f;
        _isEnabled = true;
        Update();
    }

    /// <summary>
    /// Steps the effect; false once it has ended and the scale is back.
    /// </summary>
    public bool Update()
    {
        if (!_isEnabled)
        {
            return false;
        }
        TimeManager timeManager = Singleton<TimeManager>.Instance;
        if (timeManager.IsPaused)
        {
            return true;
        }
        _elapsed += Time.unscaledDeltaTime;
        switch (_phase)
        {
            case Phase.Enter:
                if (_enterLerp && _elapsed < _lerpTime)
                {
                    timeManager.TimeScale = Mathf.Lerp(_normalScale, _slowScale, _elapsed / _lerpTime);
                    return true;
                }
                timeManager.TimeScale = _slowScale;
                _phase = Phase.Hold;
                _elapsed = 0f;
                return true;
            case Phase.Hold:
                if (_elapsed < _delay)
                {
                    return true;
                }
                _phase = Phase.Exit;
                _elapsed = 0f;
                return true;
            default:
                if (_exitLerp && _elapsed < _lerpTime)
                {
                    timeManager.TimeScale = Mathf.Lerp(_slowScale, _normalScale, _elapsed / _lerpTime);
                    return true;
                }
                Stop();
                return false;
        }
    }

    /// <summary>
    /// Ends the effect at once and puts the scale back.
    /// </summary>
    public void Stop()
    {
        if (!_isEnabled)
        {
            return;
        }
        _isEnabled = false;
        Singleton<TimeManager>.Instance.TimeScale = _normalScale;
    }
}
