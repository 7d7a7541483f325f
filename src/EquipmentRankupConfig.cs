/*
 * Holds one equipment rank-up row: its key, name value, quality and granted attributes.
 * ParseAttributes builds the attributes from a text list of type and value pairs.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentRankupConfig
{
    [SerializeField]
    private int _rankID; //装备升级配置ID

    [SerializeField]
    private int _name; //进阶名称（只显示 没有实际含义 打印的属性看做一个整体）

    [SerializeField]
    private int _quality; //提升品质

    [SerializeField]
    private CharacterAttributesMin _attributes; //提升属性 Type|Value

    public int RankID
    {
        get { return _rankID; }
        set { _rankID = value; }
    }

    public int Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int Quality
    {
        get { return _quality; }
        set { _quality = value; }
    }

    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
        set { _attributes = value; }
    }

    public static int GetConfigId(int equipId, int stage)
    {
        // Uses the same packing as the breach key: equipId 5 and stage 2 give 502.
        return equipId*100 + stage;
    }

    public void ParseAttributes(string text)
    {
        // Starts a fresh attribute set, so calling this again replaces the earlier result instead
        // of adding to it.
        _attributes = new CharacterAttributesMin();
        AttributeTypeValue[] attributes = ConfigLoader.ParseArrayOfStruct<AttributeTypeValue>(text);
        for (int i = 0; i < attributes.Length; i++)
        {
            // Values of percentage types are multiplied by Global.INT_TO_FLOAT_FACTOR in the
            // parsed array before being added. Every other type is added as parsed.
            if (AttributeUtil.IsPercent((AttributeType) attributes[i].type))
            {
                attributes[i].value *= Global.INT_TO_FLOAT_FACTOR;
            }
            _attributes.Add(attributes[i]);
        }
    }
}
