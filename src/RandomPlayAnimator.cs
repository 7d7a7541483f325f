/*
 * Shows one randomly chosen tk2d animator at a time. StartPlay plays a random one and starts an
 * unscaled-time timer that calls RandomPlay to switch to another, while StopPlay stops and hides
 * them all and cancels the timer. After each switch only the animator at _curIndex is active and
 * playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RandomPlayAnimator : MonoBehaviour
{
    public List<tk2dSpriteAnimator> animators;

    public float interval;

    private TimerEvent _timer;

    void Awake()
    {
        for (int i = 0; i < animators.Count; ++i)
        {
            tk2dSpriteAnimator animator = animators[i];
            animator.Stop();
            animator.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public void StartPlay()
    {
        // Random.Range with ints excludes the maximum, so with three animators the index is 0, 1
        // or 2; the list must not be empty.
        int index = UnityEngine.Random.Range(0, animators.Count);
        PlayAnimator(index);

        // Cancelling the previous timer means repeated StartPlay calls leave only one timer
        // driving RandomPlay.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        _timer = Singleton<TimerEventMgr>.Instance.Add(interval, RandomPlay, 0, interval, TimeType.Unscaled);
    }

    public void StopPlay()
    {
        for (int i = 0; i < animators.Count; ++i)
        {
            tk2dSpriteAnimator animator = animators[i];
            animator.Stop();
            animator.gameObject.SetActive(false);
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private int _curIndex = 0;
    private void RandomPlay()
    {
        int index = UnityEngine.Random.Range(0, animators.Count);
        // Drawing the current index keeps the running animation instead of restarting it, so with
        // one animator every tick does nothing.
        if (index == _curIndex)
        {
            return;
        }

        PlayAnimator(index);
    }

    private void PlayAnimator(int index)
    {
        tk2dSpriteAnimator oldAnimator = animators[_curIndex];
        oldAnimator.Stop();

        for (int i = 0; i < animators.Count; ++i)
        {
            tk2dSpriteAnimator animator =  animators[i];
            
            if(i == index)
            {
                animator.gameObject.SetActive(true);
                animator.Play();
            }
            else
            {
                animator.gameObject.SetActive(false);
            }
        }

        _curIndex = index;
    }

}
