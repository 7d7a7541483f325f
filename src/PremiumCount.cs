/*
 * Serializable pair of buyCount and premium ints, zero by default.
 */
using System;

[Serializable]
public struct PremiumCount
{
    public int buyCount;
    public int premium;
}
