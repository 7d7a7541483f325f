/*
 * Serializable pair of integers MaxRank and DesId for a camp rank setting.
 */
using System;

[Serializable]
public struct CampRankSet
{
    public int MaxRank;
    public int DesId;
    }
