/*
 * Holds one serializable lottery configuration: a level requirement, free draws, intervals and
 * costs for the copper, silver and gold boxes, and the character id pools used by each box and by
 * the two captain lists. Unity serializes the fields through SerializeField, and they are exposed
 * through plain get/set properties that do no checks. Three Parse methods fill the box pools from
 * semicolon-separated text. The two captain lists and the gold box special character have no
 * parser and are set only through their properties or by serialization.
 */
using UnityEngine;
using System;

[Serializable]
public class LotterySetting
{
    [SerializeField]
    int _configId;
    [SerializeField]
    int _copperBoxFreeTimes;
    [SerializeField]
    int _copperBoxInterval;
    [SerializeField]
    int _needLevel;
    [SerializeField]
    int _copperBoxMoneyCost;
    [SerializeField]
    int _copperBoxTenTimesCost;
    [SerializeField]
    int _silverBoxInterval;
    [SerializeField]
    int _silverBoxSoulCost;
    [SerializeField]
    int _silverBoxTenTimesCost;
    [SerializeField]
    int _goldBoxSoulCost;
    /// <summary>
    /// After plain construction these arrays are null until a Parse method, a property setter or
    /// deserialization assigns them, so readers should not assume a non-null array.
    /// </summary>
    [SerializeField]
    int[] _copperBoxCharacterList;
    [SerializeField]
    int[] _silverBoxCharacterList;
    [SerializeField]
    int[] _goldBoxCharacterList;
    [SerializeField]
    int _goldBoxSpecialCharacter;
    [SerializeField]
    int[] _captainCharacterList;
    [SerializeField]
    int[] _superCaptainCharacterList;

    public int ConfigId { get { return _configId; } set { _configId = value; } }
    public int CopperBoxFreeTimes { get { return _copperBoxFreeTimes; } set { _copperBoxFreeTimes = value; } }
    public int CopperBoxInterval { get { return _copperBoxInterval; } set { _copperBoxInterval = value; } }
    public int NeedLevel { get { return _needLevel; } set { _needLevel = value; } }
    public int CopperBoxMoneyCost { get { return _copperBoxMoneyCost; } set { _copperBoxMoneyCost = value; } }
    public int CopperBoxTenTimesCost { get { return _copperBoxTenTimesCost; } set { _copperBoxTenTimesCost = value; } }
    public int SilverBoxInterval { get { return _silverBoxInterval; } set { _silverBoxInterval = value; } }
    public int SilverBoxSoulCost { get { return _silverBoxSoulCost; } set { _silverBoxSoulCost = value; } }
    public int SilverBoxTenTimesCost { get { return _silverBoxTenTimesCost; } set { _silverBoxTenTimesCost = value; } }
    public int GoldBoxSoulCost { get { return _goldBoxSoulCost; } set { _goldBoxSoulCost = value; } }
    /// <summary>
    /// The array properties hand out the stored array itself, so a caller that changes an element
    /// changes this setting.
    /// </summary>
    public int[] CopperBoxCharacterList { get { return _copperBoxCharacterList; } set { _copperBoxCharacterList = value; } }
    public int[] SilverBoxCharacterList { get { return _silverBoxCharacterList; } set { _silverBoxCharacterList = value; } }
    public int[] GoldBoxCharacterList { get { return _goldBoxCharacterList; } set { _goldBoxCharacterList = value; } }
    public int GoldBoxSpecialCharacter { get { return _goldBoxSpecialCharacter; } set { _goldBoxSpecialCharacter = value; } }
    public int[] CaptainCharacterList { get { return _captainCharacterList; } set { _captainCharacterList = value; } }
    public int[] SuperCaptainCharacterList { get { return _superCaptainCharacterList; } set { _superCaptainCharacterList = value; } }

    /// <summary>
    /// Each call replaces the whole pool with the result of ConfigLoader.Split on ';', and the old
    /// array is dropped, not merged.
    /// </summary>
    public void ParseCopperBoxCharacterList(string text)
    {
        _copperBoxCharacterList = ConfigLoader.Split(text, ';');
    }
    public void ParseSilverBoxCharacterList(string text)
    {
        _silverBoxCharacterList = ConfigLoader.Split(text, ';');
    }
    public void ParseGoldBoxCharacterList(string text)
    {
        _goldBoxCharacterList = ConfigLoader.Split(text, ';');
    }
}
