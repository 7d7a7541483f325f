/*
 * Serializable triple of type, id and num ints with no validation.
 */
using System;

[Serializable]
public struct LimitArenaReward
{
    public int type;
    public int id;
    public int num;
}
