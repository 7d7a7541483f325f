/*
 * Disables the attached button on each click and re-enables it after lockTime seconds of unscaled
 * time.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class LockButton : MonoBehaviour {

    public float lockTime;

    private TimerEvent _timer;
    private UIButton _lockButton;

    private void Awake()
    {
        _lockButton = GetComponent<UIButton>();
    }

    private void OnDestroy()
    {
        // Cancels a pending unlock so it never runs against a destroyed button.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    void OnClick()
    {

        if (_lockButton != null)
        {
            // A new click cancels the pending unlock, so only one timer is ever running.
            if (_timer != null)
            {
                _timer.Cancel();
                _timer = null;
            }
            _lockButton.isEnabled = false;
            _timer = Singleton<TimerEventMgr>.Instance.Add(lockTime, UnlockBtn, TimeType.Unscaled);
        }
    }

    void UnlockBtn()
    {
        _timer = null;
        _lockButton.isEnabled = true;
    }
}
