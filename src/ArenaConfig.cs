using System;
using UnityEngine;

/// <summary>
/// The daily reward of one band of arena ranks, MinRank to MaxRank inclusive.
/// </summary>
[Serializable]
public class ArenaConfig
{
    [SerializeField] int _minRank;
    [SerializeField] int _maxRank;
    [SerializeField] int _soul;
    [SerializeField] int _arenaPoint;

    public int MinRank { get { return _minRank; } }
    public int MaxRank { get { return _maxRank; } }
    public int Soul { get { return _soul; } }
    public int ArenaPoint { get { return _arenaPoint; } }
}
