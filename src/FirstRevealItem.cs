/*
 * Serializable id and count pair; both fields default to 0.
 */
using System;

[Serializable]
public struct FirstRevealItem
{
    public int id;
    public int count;
}
