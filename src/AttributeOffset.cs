/*
 * Pairs a BuffAttributeType with a float value, both set by the constructor.
 */
using UnityEngine;

public struct AttributeOffset
{
    public BuffAttributeType type;
    public float value;
    public AttributeOffset(BuffAttributeType type, float value)
    {
        this.type = type;
        this.value = value;
    }
}
