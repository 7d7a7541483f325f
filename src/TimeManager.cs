/*
 * Singleton that keeps several clocks beside Unity's time. FixedTime runs on real time since
 * startup minus all time spent paused, and stands still while IsPaused is set. BuffFixedTime works
 * the same way but is also frozen while the app lacks focus. SystemTime is wall-clock seconds
 * since Awake, refreshed each Update. IsStoped forces Time.timeScale to 0 through the TimeScale
 * setter.
 */
using System;
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
	private static float _realFixedDeltaTime;
	private static float _realMaximumDeltaTime;

	private bool _isPaused = false;
	private bool _isStoped = false;
	private float _pausedTime;
	private float _pauseStartTime;

	private float _buffStartTime;
	private float _buffPausedTime;
	private bool _isBuffPaused = false;

	private DateTime _gameStartDateTime;
	private float _systemTime;

	public event Callback<bool> OnPauseEvent;

	protected override void Awake()
	{
		base.Awake();

		// Captured once in Awake, so later code can read the values Time had then.
		_realFixedDeltaTime = Time.fixedDeltaTime;
		_realMaximumDeltaTime = Time.maximumDeltaTime;

		_gameStartDateTime = DateTime.UtcNow;
		_systemTime = 0.0f;
	}

	void Update()
	{
		TimeSpan ts = DateTime.UtcNow - _gameStartDateTime;
		_systemTime = Convert.ToSingle(ts.TotalSeconds);
	}

	public static float RealFixedDeltaTime
	{
		get { return _realFixedDeltaTime; }
	}

	public static float RealMaxmumDeltaTime
	{
		get { return _realMaximumDeltaTime; }
	}

	public float TimeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			if (_isStoped)
			{
				value = 0f;
			}
			Time.timeScale = value;
		}
	}

	public float FixedTime
	{
		get
		{
			// Example: pausing at 10 s and resuming at 14 s gives _pausedTime 4, so at 20 s this
			// returns 16. While paused, it holds at the pause start minus earlier pauses.
			if (_isPaused)
				return _pauseStartTime - _pausedTime;
			else
				return Time.realtimeSinceStartup - _pausedTime;
		}
	}

	public float BuffFixedTime
	{
		get
		{
			if (_isBuffPaused)
				return _buffStartTime - _buffPausedTime;
			else
				return Time.realtimeSinceStartup - _buffPausedTime;
		}
	}

	public float SystemTime
	{
		get
		{
			return _systemTime;
		}
	}

	public int SystemTimeInt
	{
		get
		{
			// Rounds up, so 3.2 seconds gives 4.
			return Mathf.CeilToInt(_systemTime);
		}
	}

	public static double ReferenceTime
	{
		get
		{
			TimeSpan ts = DateTime.UtcNow - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return ts.TotalSeconds;
		}
	}

	public bool IsStoped
	{
		get { return _isStoped; }
		set
		{
			if (_isStoped == value)
				return;

			_isStoped = value;
			TimeScale = _isStoped ? 0f : 1f;
		}
	}

	//防止切换到切换应用出现的pauseTime问题
	void OnApplicationFocus(bool isBuffPaused)
	{
		// The argument is the focus flag. Losing focus pauses the buff clock, and regaining focus
		// resumes it unless the game is paused.
		if (isBuffPaused)
		{
			SetBuffPaused(!isBuffPaused);
		}
		else
		{
			SetBuffPaused(!isBuffPaused);
		}
	}

	public bool IsPaused
	{
		get { return _isPaused; }
		set
		{
			if (_isPaused == value)
				return;

			_isPaused = value;
			// Runs after _isPaused is updated, so on unpause SetBuffPaused sees false and lets the
			// buff clock resume.
			SetBuffPaused(_isPaused);

			if (_isPaused)
			{
				_pauseStartTime = Time.realtimeSinceStartup;
			}
			else
			{
				_pausedTime += Time.realtimeSinceStartup - _pauseStartTime;
			}

			if (OnPauseEvent != null)
				OnPauseEvent(_isPaused);
		}
	}

	void SetBuffPaused(bool pause)
	{
		if (_isBuffPaused == pause)
			return;

		if (pause)
		{
			_isBuffPaused = true;
			_buffStartTime = Time.realtimeSinceStartup;
		}
		else
		{
			// Keeps the buff clock frozen while the game pause is still on.
			if (_isPaused)
				return;

			_isBuffPaused = false;
			_buffPausedTime += Time.realtimeSinceStartup - _buffStartTime;
		}
	}
}
