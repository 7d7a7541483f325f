using System;
using UnityEngine;

/// <summary>
/// A loading tip and the player level range it is shown in.
/// </summary>
[Serializable]
public class TipsConfig
{
    [SerializeField] int _id;
    [SerializeField] int _playerLevelRange;
    [SerializeField] int _globalStringId;

    public int Id { get { return _id; } }
    public int PlayerLevelRange { get { return _playerLevelRange; } }
    public int GlobalStringId { get { return _globalStringId; } }
}
