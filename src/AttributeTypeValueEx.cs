/*
 * Holds one stat's level-1 value and its growth per extra level; GetValue scales the sum by
 * enhance.
 */
using UnityEngine;

//  扩展的属性类型
[System.Serializable]
public struct AttributeTypeValueEx
{
	// 属性类型enum
	public int type;

    //	基础值	（1级人物的的属性值）
    public float value;

    //  成长值  （所有1级级以上的属性值）
    public float growth;

	public float GetValue(int level, float enhance = 1.0f )
    {
        // Example: value 10, growth 2, level 3, enhance 1.5 gives (10 + 2 * 2) * 1.5 = 21.
        return (value + growth * (level-1) ) * enhance;
    }
}
