/*
 * Holds one FAQ type row: a TypeID key and a name value, indexed by TypeID in FAQTypeConfigs.
 */
using System;
using UnityEngine;

[Serializable]
public class FAQTypeConfig
{
    [SerializeField]
    private int _typeID; //类型ID

    [SerializeField]
    private int _nameID; //名称ID

    public int TypeID
    {
        get { return _typeID; }
        set { _typeID = value; }
    }

    public int NameID
    {
        get { return _nameID; }
        set { _nameID = value; }
    }
}
