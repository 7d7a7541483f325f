/*
 * Serializable pair of an int count and a float value, both zero by default.
 */
using System;

[Serializable]
public struct FashionBenefit
{
    public int count;
    public float value;
}
