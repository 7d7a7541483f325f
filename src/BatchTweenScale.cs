/*
 * Scales several transforms from one UITweener factor. Each target lags by its own offset, so the
 * targets pulse out of step between from and to.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatchTweenScale : UITweener
{
    [System.Serializable]
    public class Target
    {
        public Transform transform;
        public float offset = 0f;
    }

    public Vector3 from;
    public Vector3 to;
    public List<Target> targets;
    public bool randomOffset = true;

    protected override void Start()
    {
        base.Start();
        if (targets == null)
        {
            enabled = false;
            return;
        }
        if (!randomOffset)
            return;
        for (int i = 0; i < targets.Count; i++)
        {
            Target target = targets[i];
            // Zero offsets become random values in [0, 1] once, at Start; nonzero offsets set in
            // the inspector stay as they are.
            if (target.offset == 0)
                target.offset = Random.Range(0f, 1f);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float calcFactor = 0f;
        for (int i = 0; i < targets.Count; i++)
        {
            Target target = targets[i];
            if (direction == AnimationOrTween.Direction.Forward)
            {
                calcFactor = factor + target.offset;
                if (calcFactor > 1f)
                {
                    // Forward sums over 1 count back down: factor 0.6 plus offset 0.7 is 1.3, so
                    // the target sits at 0.7 of the way from from to to.
                    calcFactor = 1f - Mathf.Repeat(calcFactor, 1f);
                }
            }
            else
            {
                calcFactor = factor - target.offset;
                if (calcFactor < 0f)
                {
                    // Reverse differences below 0 are negated: factor 0.1 minus offset 0.4 gives
                    // 0.3.
                    calcFactor = -calcFactor;
                }
            }
            target.transform.localScale = Vector3.Lerp(from, to, calcFactor);
        }
    }

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue()
    {
        // Both context menu entries set the value to Vector3.one, regardless of any target's
        // current scale.
        from = Vector3.one;
    }

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue()
    {
        to = Vector3.one;
    }
}
