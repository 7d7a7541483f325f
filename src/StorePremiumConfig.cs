using System;
using UnityEngine;

/// <summary>
/// The price factors of one premium type, by purchase count (first purchase first).
/// </summary>
[Serializable]
public class StorePremiumConfig
{
    [SerializeField] int _premiumType;
    [SerializeField] float[] _premium;

    public int PremiumType { get { return _premiumType; } }
    public float[] Premium { get { return _premium; } }
}
