/*
 * Serializable row pairing an item ConfigId with the player level it needs, looked up by
 * ItemChangeSettings under that ConfigId.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemChangeSetting
{
	[SerializeField] int _configId;
	/// <summary> : 物品ID </summary>
	public int ConfigId {
	    get { return _configId; }
	    set { _configId = value; }
	}

    [SerializeField]
    private int _needLevel;
    /// <summary> : 需求玩家等级 </summary>
    public int NeedLevel {
        get { return _needLevel; }
        set { _needLevel = value; }
    }
}
