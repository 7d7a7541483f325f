/// <summary>
/// Bubble text id with a side, plus a bubble's target widget and offset.
/// </summary>
public struct BubbleInfo
{
    public int textId;
    public int side;
}

/// <summary>
/// 气泡位置
/// </summary>
public struct BubblePosition
{
    public string targetWidget;
    public float offsetX;
    public float offsetY;
}
