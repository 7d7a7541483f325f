/*
 * Drives several transforms' local rotations from one UITweener factor. Each target gets its own
 * phase offset, so the targets rotate out of step between the from and to Euler angles.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatchTweenRotation : UITweener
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
        // A null target list disables the tweener and skips the offset setup.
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
            // Only zero offsets are randomized, so offsets set by hand are kept even when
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
                calcFactor = factor + target.offset;
                if (calcFactor > 1f)
                {
                    // Forward sums past 1 fold back down: factor 0.8 with offset 0.5 gives 1.3,
                    // Repeat gives 0.3, and the result is 0.7.
                    calcFactor = 1f - Mathf.Repeat(calcFactor, 1f);
                }
            }
            else
            {
                calcFactor = factor - target.offset;
                if (calcFactor < 0f)
                {
                    // Reverse differences below 0 are mirrored: factor 0.2 with offset 0.5 gives
                    // -0.3, which is used as 0.3.
                    calcFactor = -calcFactor;
                }
            }
            // The Euler angles are interpolated component by component and then converted. As a
            // result, from/to pairs more than 180 degrees apart turn the long way instead of along
            // the shortest arc.
            target.transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, calcFactor));
        }
    }

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue()
    {
        from = Vector3.zero;
    }

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue()
    {
        to = Vector3.zero;
    }
}
