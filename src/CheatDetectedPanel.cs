/*
 * Opens a blocking panel when AntiCheatManager reports a cheat type up to and including AdRevive.
 * The confirm button stays disabled until more than forbidTime seconds of unscaled time have
 * passed since the last detection, and a timer polls for that moment while the panel is open.
 * Confirming closes the panel, and closing cancels the timer.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CheatDetectedPanel : MonoBehaviour
{
	public UIButton confirmButton;

	/// <summary>
	/// Lockout length in seconds of unscaled time, counted from the last detection.
	/// </summary>
	public float forbidTime = 30;

	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// Time.unscaledTime of the most recent detection that opened the panel.
	/// </summary>
	private float _lastCheatDetectedTime;
	private TimerEvent _timer;

	private void Awake()
	{
		if (confirmButton == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("CheatDetectedPanel not bind properly!");
			}

			return;
		}
		
		// Subscriptions happen only after confirmButton is confirmed bound; otherwise Awake
		// returns early.
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenPanel;
		_openClosePanel.OnCloseStartEvent += OnClosePanel;
		EventDelegate.Add(confirmButton.onClick, OnConfirm);
		AntiCheatManager.Instance.CheatDetectedEvent += OnCheatDetected;
	}

	private void OnDestroy()
	{
		AntiCheatManager antiCheatManager = AntiCheatManager.Instance;
		if (antiCheatManager != null)
		{
			antiCheatManager.CheatDetectedEvent -= OnCheatDetected;
		}
	}

	private void OnOpenPanel(object param)
	{
		confirmButton.isEnabled = false;
		// Tick runs on unscaled time, so the lockout still counts down when timeScale is 0; the
		// handle is kept so OnClosePanel can cancel it.
		_timer = TimerEventMgr.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
	}

	private void OnClosePanel()
	{
		if (_timer != null)
		{
			_timer.Cancel();
			_timer = null;
		}
	}

	private void Tick()
	{
		// With forbidTime 30 and a detection at 100 s, the button enables on the first Tick after
		// 130 s.
		if (Time.unscaledTime - _lastCheatDetectedTime > forbidTime)
		{
			confirmButton.isEnabled = true;
		}
	}

	private void OnCheatDetected(CheatType cheatType)
	{
		// Compares enum values, so every cheat type declared with a value above AdRevive is
		// ignored.
		if (cheatType > CheatType.AdRevive)
		{
			return;
		}
		
		_lastCheatDetectedTime = Time.unscaledTime;
		// Recording the time before opening means OnOpenPanel's timer measures from this
		// detection.
		_openClosePanel.Open(false, null, null);
	}

	private void OnConfirm()
	{
		_openClosePanel.Close(false);
	}
}
