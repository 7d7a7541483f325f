//滑动方向枚举
public enum SwipeDirection
{
    Right,
    Left,
    Up,
    Down,
    /// <summary>
    /// None is 4, so default(SwipeDirection) is Right, not None.
    /// </summary>
    None
}
