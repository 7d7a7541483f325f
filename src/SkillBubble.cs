/*
 * A skill-name bubble placed at a given world position plus offset and used by SkillCoolDownPanel.
 * It starts its own repeating 0.1-second unscaled timer in Start and cancels it in OnDestroy. Each
 * tick hides the bubble once duration has passed since the last Show.
 */
using UnityEngine;

public class SkillBubble : MonoBehaviour
{
    #region members

    public UIWidget widget;
    public UIPlayTween playTween;
    public UILabel popLabel;
    public Vector3 offset;
    public float duration;// 持续时间

    private bool _isShowing;
    private float _popTime;
    private TimerEvent _timerEvent;

    #endregion

    #region properties

    public bool IsShowing
    {
        get { return _isShowing; }
    }

    #endregion

    #region Mono

    void Start()
    {
        if (widget == null || popLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
        }

        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0.1f, TimeType.Unscaled);

        Hide();
    }

    void OnDestroy()
    {
        TimerEventMgr timerEventMgr = Singleton<TimerEventMgr>.Instance;
        if (timerEventMgr != null && _timerEvent != null)
        {
            timerEventMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    #endregion

    #region Private Method

    void Tick()
    {
        if (!_isShowing)
        {
            return;
        }

        // Elapsed time comes from Time.time, so duration counts scaled game time even though the
        // timer ticks in unscaled time.
        if ((Time.time - _popTime) > duration)
        {
            Hide();
        }
    }

    public void Hide()
    {
        _isShowing = false;
        widget.alpha = 0.004f;
    }

    /// <summary>
    /// Calling Show on a bubble that is already showing moves it and restarts its duration.
    /// </summary>
    public void Show(string skillName, Vector3 position)
    {
        _isShowing = true;
        _popTime = Time.time;
        transform.position = position + offset;
        popLabel.text = skillName;
        widget.alpha = 1;
        if (playTween != null)
        {
            playTween.Play(true);
        }
    } 

    #endregion
}
