using System;
using UnityEngine;

/// <summary>
/// The head shown for a character in the hot spring.
/// </summary>
[Serializable]
public class SpringCharacterConfig
{
    [SerializeField] int _id;
    [SerializeField] int _avatar;

    public int Id { get { return _id; } }
    public int Avatar { get { return _avatar; } }
}
