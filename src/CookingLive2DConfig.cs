using System;
using UnityEngine;

/// <summary>
/// The Live2D motions shown while a food cooks, keyed by GlobalStringId.
/// </summary>
[Serializable]
public class CookingLive2DConfig
{
    [SerializeField] int _globalStringId;
    [SerializeField] CookLive2DConfig[] _live2D;
    [SerializeField] float _lastTime;

    public int GlobalStringId { get { return _globalStringId; } }
    public CookLive2DConfig[] Live2D { get { return _live2D; } }
    public float LastTime { get { return _lastTime; } }
}
