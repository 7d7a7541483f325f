using System;
using UnityEngine;

/// <summary>
/// 养成专业训练 The special training setting row. CrossBombSoul is the soul cost of
/// opening one more bomb, by the number already opened.
/// </summary>
[Serializable]
public class SpecialTrainingSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _openLevel;
    [SerializeField] int _levelup;
    [SerializeField] int _saveItem;
    [SerializeField] int _maxBomb;
    [SerializeField] int _money;
    [SerializeField] int[] _crossBombSoul;

    public int ConfigID { get { return _configID; } }
    public int OpenLevel { get { return _openLevel; } }
    public int Levelup { get { return _levelup; } }
    public int SaveItem { get { return _saveItem; } }
    public int MaxBomb { get { return _maxBomb; } }
    public int Money { get { return _money; } }
    public int[] CrossBombSoul { get { return _crossBombSoul; } }

    /// <summary>
    /// Counts past the end of CrossBombSoul cost as much as the last entry.
    /// </summary>
    public int GetCrossBombSoul(int bombNum)
    {
        int index = Mathf.Clamp(bombNum, 0, _crossBombSoul.Length - 1);
        return _crossBombSoul[index];
    }
}
