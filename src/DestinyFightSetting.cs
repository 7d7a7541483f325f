/*
 * Holds the destiny fight settings row: refresh costs, a required player level, a count, a maximum
 * difficulty and a boss stage per difficulty. The Parse methods fill the two array fields from
 * semicolon-separated text. GetBossStage maps a 1-based difficulty to a stage and clamps past the
 * end.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyFightSetting
{
    [SerializeField]
    private int _configID;


    [SerializeField]
    private int[] _refreshCost;


    [SerializeField]
    private int _needPlayerLevel;


    [SerializeField]
    private int _count;


    [SerializeField]
    private int _maxDifficulty;


    [SerializeField]
    private int[] _bossStage;

    public int ConfigID
    {
        get
        {
            return _configID;
        }

        set
        {
            _configID = value;
        }
    }

    public int[] RefreshCost
    {
        get
        {
            return _refreshCost;
        }

        set
        {
            _refreshCost = value;
        }
    }

    public int NeedPlayerLevel
    {
        get
        {
            return _needPlayerLevel;
        }

        set
        {
            _needPlayerLevel = value;
        }
    }

    public int Count
    {
        get
        {
            return _count;
        }

        set
        {
            _count = value;
        }
    }

    public int MaxDifficulty
    {
        get
        {
            return _maxDifficulty;
        }

        set
        {
            _maxDifficulty = value;
        }
    }

    public int[] BossStage
    {
        get
        {
            return _bossStage;
        }

        set
        {
            _bossStage = value;
        }
    }

    /// <summary>
    /// difficult is 1-based. With _bossStage {10, 20, 30}, difficult 2 gives idx 1 and returns 20.
    /// Difficult 5 gives idx 4, which is past the end, so the last value 30 is returned. A
    /// difficult of 0 or less, or an empty array, throws IndexOutOfRangeException.
    /// </summary>
    public int GetBossStage(int difficult)
    {
        int idx = difficult - 1;
        if (idx >= _bossStage.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("No bossStage difficult:{0}", difficult));
            }
            return _bossStage[_bossStage.Length - 1];
        }

        return _bossStage[idx];
    }

    public void ParseRefreshCost(string text)
    {
        _refreshCost = ConfigLoader.Split(text, ';');
    }

    public void ParseBossStage(string text)
    {
        _bossStage = ConfigLoader.Split(text, ';');
    }
}
