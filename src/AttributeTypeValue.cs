/// <summary>
/// Pairs an integer attribute type with its float value.
/// </summary>
public struct AttributeTypeValue
{
    public int type;
    public float value;
}
