using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Batch tweener for transforms position
/// </summary>
public class BatchTweenPosition : UITweener
{
    [System.Serializable]
    public class Target
    {
        public Transform transform;
        public float offset = 0f;
    }

    /// <summary>
    /// Transfrom original position
    /// </summary>
    public Vector3 from;
    /// <summary>
    /// Transfrom set to position
    /// </summary>
    public Vector3 to;
    /// <summary>
    /// Targets list, includes transforms and their tweening offset.
    /// </summary>
    public List<Target> targets;
    /// <summary>
    /// True for auto generate random offset for targets.
    /// False if you want to manually set offset value in the TweenerTarget(class).
    /// </summary>
    public bool randomOffset = true;

    protected override void Start()
    {
        base.Start();
        // With no list the tweener is disabled, so OnUpdate never walks a null list.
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
            // Only zero offsets are randomised. A nonzero offset set by hand is kept even when
            // randomOffset is true.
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
                // Forward shifts by the offset and folds back past 1. For example, factor 0.8 with
                // offset 0.5 gives 1.3, Repeat gives 0.3, and the result is 0.7.
                calcFactor = factor + target.offset;
                if(calcFactor > 1f)
                {
                    calcFactor = 1f - Mathf.Repeat(calcFactor, 1f);
                }
            }
            else 
            {
                // Reverse subtracts the offset and mirrors values below zero. For example, factor
                // 0.2 with offset 0.5 gives -0.3, which becomes 0.3.
                calcFactor = factor - target.offset;
                if(calcFactor < 0f)
                {
                    calcFactor = -calcFactor;
                }
            }
            // Local position, so from and to are relative to each target's parent.
            target.transform.localPosition = Vector3.Lerp(from, to, calcFactor);
        }
    }

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue()
    {
        // These reset the value to zero instead of reading any target's transform.
        from = Vector3.zero;
    }

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue()
    {
        to = Vector3.zero;
    }
}
