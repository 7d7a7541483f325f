/*
 * Shows a short text notice whenever its OpenClosePanel starts opening, using the open parameter
 * as the text. It then closes itself after auotHideSec seconds of unscaled time through
 * TimerEventMgr. Reopening cancels any pending timer, so the countdown starts over.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PopNotice : MonoBehaviour
{
    public UILabel noticeText;
    /// <summary>
    /// A value of -1 disables auto-closing; any other value, including 0, schedules a close.
    /// </summary>
    public int auotHideSec = 2;

    private OpenClosePanel _openClose;
    private TimerEvent _timerEvent;

    private void Awake()
    {
        // A missing label stops Awake before the open hook is added, so the notice never fills or
        // closes itself.
        if (noticeText == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PopNotice bind error");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnPanelStartOpen(object param)
    {
        // Any parameter type is accepted by converting it to text.
        noticeText.text = System.Convert.ToString(param);

        if (_timerEvent != null && _timerEvent != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
            _timerEvent = null;
        }

        if (auotHideSec != -1)
        {
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(auotHideSec, AutoClosePanel, TimeType.Unscaled);
        }
    }

    private void AutoClosePanel()
    {
        if (_timerEvent != null && _timerEvent != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
            _timerEvent = null;
        }

        if (_openClose != null)
        {
            _openClose.Close(false);
        }
    }
}
