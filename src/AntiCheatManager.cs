/*
 * Starts the speed-hack and obscured-value detectors when the singleton wakes. Each detection is
 * reported to the server and to CheatDetectedEvent listeners. Types up to ObscuredCheating are
 * limited to one server message per 60 seconds of unscaled time, while higher types are always
 * sent. The listener event fires on every detection.
 */
using CodeStage.AntiCheat.Detectors;
using System;
using UnityEngine;

public class AntiCheatManager : Singleton<AntiCheatManager>
{
	public event Callback<CheatType> CheatDetectedEvent;

	protected override void Awake()
	{
		base.Awake();
		SpeedHackDetector.StartDetection(new Action(this.OnSpeedHackDetected));
		ObscuredCheatingDetector.StartDetection(new Action(this.OnObscuredCheatingDetected));
		Singleton<GameManager>.Instance.GameStartEvent += new Callback<bool>(this.OnGameStart);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameManager instance = Singleton<GameManager>.Instance;
		if (instance != null)
		{
			instance.GameStartEvent -= new Callback<bool>(this.OnGameStart);
		}
	}

	private void OnGameStart(bool isInit)
	{
		// Only an initial game start re-reports a recorded type above ObscuredCheating.
		if (!isInit || this._lastCheatType <= CheatType.ObscuredCheating)
		{
			return;
		}
		this.OnCheatDetected(this._lastCheatType);
	}

	private void OnSpeedHackDetected()
	{
		if (Global.DEBUG)
		{
			Debug.LogWarning("Speed hack detected!");
		}
		this.OnCheatDetected(CheatType.SpeedHack);
	}

	private void OnObscuredCheatingDetected()
	{
		if (Global.DEBUG)
		{
			Debug.LogWarning("Obscured cheating detected!");
		}
		this.OnCheatDetected(CheatType.ObscuredCheating);
	}

	public void OnCheatDetected(CheatType cheatType)
	{
		// Types above ObscuredCheating bypass the rate limit. Detector reports are sent only when
		// 60 unscaled seconds have passed since the last sent report.
		if (cheatType > CheatType.ObscuredCheating)
		{
			this.ReqPlayerHack(cheatType);
		}
		else if (Time.unscaledTime - this._lastCheatDetectionTime > 60f)
		{
			this.ReqPlayerHack(cheatType);
			this._lastCheatDetectionTime = Time.unscaledTime;
		}
		if (Global.DEBUG)
		{
			Debug.LogWarning("Cheat detected: " + cheatType);
		}
		if (this.CheatDetectedEvent != null)
		{
			this.CheatDetectedEvent(cheatType);
		}
	}

	private void ReqPlayerHack(CheatType cheatType)
	{
		ReqPlayerHackTypeMessage reqPlayerHackTypeMessage = new ReqPlayerHackTypeMessage();
		reqPlayerHackTypeMessage.Type = (int)cheatType;
		Singleton<UnityNetWork>.Instance.SendMessage(reqPlayerHackTypeMessage, true);
	}

	private const float MIN_CHEAT_DETECTION_SYNC_INTERVAL = 60f;

	/// <summary>
	/// Starting at float.MinValue makes the first detection always exceed the interval, so it is
	/// sent.
	/// </summary>
	private float _lastCheatDetectionTime = float.MinValue;

	private CheatType _lastCheatType;

	public string battleVerificationPrefab = string.Empty;
}
