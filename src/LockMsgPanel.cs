/*
 * Shows this panel while the network reports a message lock. A Lock status opens it and any other
 * status closes it. Each opening hides the notice and starts an unscaled timer that shows the
 * notice after delayShowNotice seconds.
 */
using UnityEngine;

public class LockMsgPanel : MonoBehaviour {

    public GameObject msgNotice;

    public float delayShowNotice;

    private OpenClosePanel _openClose;
    private TimerEvent _timer;

    private void Awake()
    {
        if (msgNotice == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LockMsgPanel bind error");
            }
            // Without msgNotice the method returns before subscribing, so the panel never reacts
            // to lock changes.
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;


        msgNotice.gameObject.SetActive(false);

        UnityNetWork unityNetWork=Singleton<UnityNetWork>.Instance;
        unityNetWork.OnLockMsgStatusChangeEvent += OnLockMsgStatusChange;
    }

    private void OnDestroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            unityNetWork.OnLockMsgStatusChangeEvent -= OnLockMsgStatusChange;
        }
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void OnOpenStart(object param)
    {
        msgNotice.gameObject.SetActive(false);
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        // Restarting the timer on each open measures the delay from the latest open only.
        _timer=Singleton<TimerEventMgr>.Instance.Add(delayShowNotice,ShowNotice,TimeType.Unscaled);
    
    }

    private void ShowNotice()
    {
        _timer = null;
        msgNotice.gameObject.SetActive(true);
    }

    private void OnLockMsgStatusChange(LockMsgStatus status)
    {
        if (status == LockMsgStatus.Lock)
        {
            // Open and close are guarded by IsOpened, so a repeated status does not reopen or
            // reclose the panel.
            if (!_openClose.IsOpened)
            {
                _openClose.Open(false);
            }
        }
        else
        {
            if (_openClose.IsOpened)
            {
                _openClose.Close(false);
            }
        }
    }
}
