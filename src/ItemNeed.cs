/*
 * Serializable id and count pair, the same shape as FirstRevealItem and Gift.
 */
using System;

[Serializable]
public struct ItemNeed
{
    public int id;
    public int count;
}
