/*
 * Serializable pair of preLevel and playerMinLevel ints, both zero by default.
 */
using System;

[Serializable]
public struct LevelPreCondition
{
    public int preLevel;
    public int playerMinLevel;
}
