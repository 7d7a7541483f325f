/*
 * One bubble of a SkeletonSkillBubble. Show writes the skill name, makes the widget opaque, plays
 * its tween and records the real time, while Hide sets a near-zero alpha and marks the bubble
 * free. It has no timer of its own, so it only expires when its owner calls Tick.
 */
using UnityEngine;

public class SkeletonSkillBubbleItem : MonoBehaviour
{
    #region Members

    public UILabel popLabel;
    /// <summary>
    /// Compared against Time.realtimeSinceStartup, so it counts real seconds regardless of the time
    /// scale.
    /// </summary>
    public float duration;// 持续时间

    private float _popTime;
    private bool _isShowing;
    private UIPlayTween _playTween;
    private UIWidget _widget;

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
        if (popLabel == null && Global.DEBUG)
        {
            Debug.LogWarning("SkeletonSkillBubbleItem not bind properly!");
        }

        _playTween = GetComponent<UIPlayTween>();
        _widget = GetComponent<UIWidget>();
        Hide();
    }

    void OnDestroy()
    {
    }

    #endregion

    #region Public Method

    public void Tick()
    {
        if (!_isShowing)
        {
            return;
        }

        // With duration 2 and a Show at 10.0 s, the first Tick after 12.0 s hides the item;
        // another Show in between restarts the count.
        if ((Time.realtimeSinceStartup - _popTime) > duration)
        {
            Hide();
        }
    }

    public void Hide()
    {
        if (_widget != null)
        {
            _widget.alpha = 0.004f;
        }
        _isShowing = false;
    }

    public void Show(string skillName)
    {
        _popTime = Time.realtimeSinceStartup;
        _isShowing = true;
        popLabel.text = skillName;
        if (_widget != null)
        {
            _widget.alpha = 1;
        }
        if (_playTween != null)
        {
            _playTween.Play(true);
        }
    }

    #endregion
}
