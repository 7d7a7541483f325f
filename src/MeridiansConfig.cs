/*
 * Describes one meridian tier row: its id, a name value, item and power costs, and the attributes
 * it grants. Two parsers turn raw config text into the item array and the attribute set.
 */
using UnityEngine;
using System;


[Serializable]
public class MeridiansConfig
{
    [SerializeField]
    private int _id;//档次id
    [SerializeField]
    private int _name;//经脉名称
    [SerializeField]
    private ItemNeed[] _needItem; //培养丹消耗
    [SerializeField]
    private int _consumptionInPower; //培养消耗元神
    [SerializeField]
    private CharacterAttributesMin _addattribute; //提升的属性

    public int Id { get { return _id; } set { _id = value; } }
    public int Name { get { return _name; } set { _name = value; } }
    public ItemNeed[] NeedItem { get { return _needItem; } set { _needItem = value; } }
    public int ConsumptionInPower { get { return _consumptionInPower; } set { _consumptionInPower = value; } }
    public CharacterAttributesMin Addattribute { get { return _addattribute; } set { _addattribute = value; } }

    public void ParseNeedItem(string text) 
    {
        _needItem = ConfigLoader.ParseArrayOfStruct<ItemNeed>(text);
    }

    /// <summary>
    /// Rebuilds the attributes from scratch, so calling it again discards the earlier values.
    /// </summary>
    public void ParseAddattribute(string text)
    {
        _addattribute = new CharacterAttributesMin();
        AttributeTypeValue[] list = ConfigLoader.ParseArrayOfStruct<AttributeTypeValue>(text);
        for (int i = 0; i < list.Length; ++i)
        {
            // Percent-type attributes arrive as integers and are scaled here, for example 500
            // becomes 500 × Global.INT_TO_FLOAT_FACTOR. Other types are added unchanged.
            if (AttributeUtil.IsPercent((AttributeType)list[i].type))
            {
                list[i].value = list[i].value * Global.INT_TO_FLOAT_FACTOR;
            }
            _addattribute.Add(list[i]);
        }
    }
}
