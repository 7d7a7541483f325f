using System;
using UnityEngine;

/// <summary>
/// The experience a cooking level needs.
/// </summary>
[Serializable]
public class CookingLevelConfig
{
    [SerializeField] int _level;
    [SerializeField] int _exp;

    public int Level { get { return _level; } }
    public int Exp { get { return _exp; } }
}
