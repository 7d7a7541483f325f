/*
 * Holds the death power setting row: a ConfigID, a required finished level, and a table mapping
 * attribute types to color ids. ParseAttributeColour builds that table from text, and GetColorId
 * searches it.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathPowerSetting
{
    [SerializeField]
    private int _configID;


    [SerializeField]
    private int _needFinishLevel;


    [SerializeField]
    private ColorInfo[] _attributeColour;


    [Serializable]
    public struct ColorInfo
    {
        public int type;
        public int colorId;
    }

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

    public int NeedFinishLevel
    {
        get
        {
            return _needFinishLevel;
        }

        set
        {
            _needFinishLevel = value;
        }
    }

    public ColorInfo[] AttributeColour
    {
        get
        {
            return _attributeColour;
        }

        set
        {
            _attributeColour = value;
        }
    }

    public void ParseAttributeColour(string text)
    {
        _attributeColour = ConfigLoader.ParseArrayOfStruct<ColorInfo>(text);
    }

    /// <summary>
    /// Linear search that returns the colorId of the first entry whose type matches, or -1 if none
    /// match. When types repeat, only the earliest entry counts.
    /// </summary>
    public int GetColorId(int type)
    {
        for (int i = 0; i < _attributeColour.Length; ++i)
        {
            if (_attributeColour[i].type == type)
            {
                return _attributeColour[i].colorId;
            }
        }

        return -1;
    }
}
