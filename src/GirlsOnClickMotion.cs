/*
 * Forwards NGUI clicks to the onClick delegates at most once per minClikInterval seconds, dropping
 * faster repeats.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女孩点击时播放动作
/// </summary>
public class GirlsOnClickMotion : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    private float _lastClikTime = 0f;
    public float minClikInterval = 1f;

    void OnClick()
    {
        // Unscaled time keeps the throttle working even when the game's time scale is zero.
        float now = Time.unscaledTime;
        if (now - _lastClikTime < minClikInterval)
        {
            return;
        }

        _lastClikTime = now;
        EventDelegate.Execute(this.onClick);
    }
}
