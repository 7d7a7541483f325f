/*
 * Serializable pair of an integer condition type and a count.
 */
using System;

[Serializable]
public struct EvaluateCondition
{
    public int type;
    public int count;
}
