/*
 * Same two integer fields as CampRankSet, MaxRank and DesId, also serializable.
 */
using System;

[Serializable]
public struct CampRankSetExtend
{
    public int MaxRank;
    public int DesId;
}
