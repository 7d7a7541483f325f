/*
 * Serializable id and count pair with no methods or validation.
 */
using System;

[Serializable]
public struct Gift
{
    public int id;
    public int count;
}
