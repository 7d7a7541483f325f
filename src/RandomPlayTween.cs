/*
 * Plays one randomly picked UI tween at a time in an endless chain: each tween's finish callback,
 * hooked in Awake, starts another random pick until StopPlay force-stops and hides them all.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RandomPlayTween : MonoBehaviour
{
    public List<UITweener> tweens;

    void Awake()
    {
        for (int i = 0; i < tweens.Count; ++i)
        {
            UITweener tween = tweens[i];
            EventDelegate.Add(tween.onFinished, OnTweeenFinished);

            GameObject go = tweens[i].gameObject;
            // Every tween starts hidden, so only the one picked later becomes visible.
            go.SetActive(false);
        }
    }

    public void StartPlay()
    {
        PlayTween();
    }

    public void StopPlay()
    {
        for (int i = 0; i < tweens.Count; ++i)
        {
            UITweener tween = tweens[i];
            tween.ForceStop();
            GameObject go = tweens[i].gameObject;
            go.SetActive(false);
        }
    }

    private void PlayTween()
    {
        // The same tween can be picked twice in a row; ResetToBeginning then replays it from the
        // start.
        int index = UnityEngine.Random.Range(0, tweens.Count);

        for (int i = 0; i < tweens.Count; ++i)
        {
            GameObject go = tweens[i].gameObject;
            UITweener tween = tweens[i];

            if (i == index)
            {
                go.SetActive(true);
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    private void OnTweeenFinished()
    {
        PlayTween();
    }
}
