using System;
using UnityEngine;

/// <summary>
/// A cooking material and its price in soul.
/// </summary>
[Serializable]
public class CookingItemConfig
{
    [SerializeField] int _id;
    [SerializeField] int _soulValue;

    public int Id { get { return _id; } }
    public int SoulValue { get { return _soulValue; } }
}
