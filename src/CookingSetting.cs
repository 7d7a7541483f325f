/*
 * Holds one cooking setting row as serialized fields behind plain get/set properties, plus Parse
 * methods that turn semicolon-separated config text into the array fields. Reward ratios are read
 * from text as integers and stored as floats. GetRewardRatio scales one back by
 * Global.INT_TO_FLOAT_FACTOR when it looks it up by star level.
 */
using System;
using UnityEngine;


[Serializable]
public class CookingSetting
{
    [SerializeField]
    private int _configID;


    [SerializeField]
    private int _digestItem;


    [SerializeField]
    private int _digestCost;


    [SerializeField]
    private int[] _uniqueFoodList;


    [SerializeField]
    private int _needPlayerLevel;


    [SerializeField]
    private int[] _goodString;


    [SerializeField]
    private int[] _badString;


    [SerializeField]
    private int[] _startString;


    [SerializeField]
    private int[] _completeString;


    /// <summary>
    /// ParseNeedGoodString expects at least three entries here and warns in debug builds when there
    /// are fewer.
    /// </summary>
    [SerializeField]
    private int[] _needGoodString;


    [SerializeField]
    private int _needString;


    [SerializeField]
    private CookLevelFashionConfig[] _girlFasion;


    /// <summary>
    /// Holds one entry per star level as raw integers converted to float; GetRewardRatio applies
    /// the scale factor when it reads a value, not when it stores one.
    /// </summary>
    [SerializeField]
    private float[] _rewardRatio;


    [SerializeField]
    private int _levelRatio;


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

    public int DigestItem
    {
        get
        {
            return _digestItem;
        }

        set
        {
            _digestItem = value;
        }
    }

    public int DigestCost
    {
        get
        {
            return _digestCost;
        }

        set
        {
            _digestCost = value;
        }
    }

    public int[] UniqueFoodList
    {
        get
        {
            return _uniqueFoodList;
        }

        set
        {
            _uniqueFoodList = value;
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

    public int[] GoodString
    {
        get
        {
            return _goodString;
        }

        set
        {
            _goodString = value;
        }
    }

    public int[] BadString
    {
        get
        {
            return _badString;
        }

        set
        {
            _badString = value;
        }
    }

    public int[] StartString
    {
        get
        {
            return _startString;
        }

        set
        {
            _startString = value;
        }
    }

    public int[] CompleteString
    {
        get
        {
            return _completeString;
        }

        set
        {
            _completeString = value;
        }
    }

    public int[] NeedGoodString
    {
        get
        {
            return _needGoodString;
        }

        set
        {
            _needGoodString = value;
        }
    }

    public int NeedString
    {
        get
        {
            return _needString;
        }

        set
        {
            _needString = value;
        }
    }

    public CookLevelFashionConfig[] GirlFasion
    {
        get
        {
            return _girlFasion;
        }

        set
        {
            _girlFasion = value;
        }
    }

    public float[] RewardRatio
    {
        get
        {
            return _rewardRatio;
        }

        set
        {
            _rewardRatio = value;
        }
    }

    public int LevelRatio
    {
        get
        {
            return _levelRatio;
        }

        set
        {
            _levelRatio = value;
        }
    }

    /// <summary>
    /// Each Parse method replaces its whole array with the semicolon-separated entries of text.
    /// </summary>
    public void ParseUniqueFoodList(string text)
    {
        _uniqueFoodList = ConfigLoader.Split(text, ';');
    }


    public void ParseGoodString(string text)
    {
        _goodString = ConfigLoader.Split(text, ';');
    }


    public void ParseBadString(string text)
    {
        _badString = ConfigLoader.Split(text, ';');
    }


    public void ParseStartString(string text)
    {
        _startString = ConfigLoader.Split(text, ';');
    }


    public void ParseCompleteString(string text)
    {
        _completeString = ConfigLoader.Split(text, ';');
    }


    public void ParseNeedGoodString(string text)
    {
        _needGoodString = ConfigLoader.Split(text, ';');
        // A short array is still kept after the debug warning, so callers that index the first
        // three entries must cope with fewer.
        int length = _needGoodString.Length;
        if (length < 3 && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("error needGoodString length:{0}", length));
        }
    }


    public void ParseGirlFasion(string text)
    {
        // Uses ConfigLoader.ParseArray rather than Split because each entry is a
        // CookLevelFashionConfig object, not an int.
        _girlFasion = ConfigLoader.ParseArray<CookLevelFashionConfig>(text);
    }

    public void ParseRewardRatio(string text)
    {
        // Values arrive as integers and each is widened to float in turn, so the array length
        // equals the number of entries in text.
        int[] ratios = ConfigLoader.Split(text, ';');
        _rewardRatio = new float[ratios.Length];
        for (int i = 0; i < ratios.Length; ++i)
        {
            _rewardRatio[i] = ratios[i];
        }
    }

    /// <summary>
    /// A starLevel of 0 means no stars and yields 0 without touching the array. Other star levels
    /// are 1-based, so starLevel 3 reads _rewardRatio[2] and multiplies it by
    /// Global.INT_TO_FLOAT_FACTOR. A negative starLevel, or one above the array length, throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float GetRewardRatio(int starLevel)
    {
        if (starLevel == 0)
        {
            return 0.0f;
        }

        return _rewardRatio[starLevel - 1] * Global.INT_TO_FLOAT_FACTOR;
    }
}
