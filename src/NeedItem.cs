/*
 * Serializable itemId and itemCount pair, both zero by default.
 */
using System;

[Serializable]
public struct NeedItem
{
    public int itemId;
    public int itemCount;
}
