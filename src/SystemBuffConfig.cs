using System;
using System.Text;
using UnityEngine;

/// <summary>
/// One system buff: its attributes and how they grow with the buff level.
/// The level helpers read the first attribute.
/// </summary>
[Serializable]
public class SystemBuffConfig
{
    [SerializeField] int _id;
    [SerializeField] int _type;
    [SerializeField] int _isGlobal;
    [SerializeField] bool _isTimeLimited;
    [SerializeField] AttributeTypeValueEx[] _attributes;

    public int Id { get { return _id; } }
    public int Type { get { return _type; } }
    public int IsGlobal { get { return _isGlobal; } }
    public bool IsTimeLimited { get { return _isTimeLimited; } }
    public AttributeTypeValueEx[] Attributes { get { return _attributes; } }

    public AttributeType GetAttributeType()
    {
        return (AttributeType)_attributes[0].type;
    }

    /// <summary>
    /// Level 0 is the base value; each level adds one growth.
    /// </summary>
    public float GetTotalValue(int level)
    {
        return _attributes[0].value + _attributes[0].growth * level;
    }

    /// <summary>
    /// What the given number of levels adds.
    /// </summary>
    public float GetGrowthValue(int level)
    {
        return _attributes[0].growth * level;
    }

    /// <summary>
    /// Every attribute at that level, each through its name text as the format.
    /// </summary>
    public string GetBuffAttributeDesc(int level, float enhance)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _attributes.Length; i++)
        {
            if (i > 0)
            {
                sb.Append('\n');
            }
            string format = LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId((AttributeType)_attributes[i].type));
            sb.Append(string.Format(format, _attributes[i].GetValue(level, enhance)));
        }
        return sb.ToString();
    }
}
