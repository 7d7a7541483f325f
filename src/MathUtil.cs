/*
 * Rounds floats with halves going away from zero: 2.5 gives 3 and -2.5 gives -3.
 */
using UnityEngine;
using System;

public static class MathUtil
{
    public static int RoundToInt(this float value)
    {
        return (int) Math.Round(value, MidpointRounding.AwayFromZero);
    }
}
