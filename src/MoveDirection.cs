/// <summary>
/// LEFT and RIGHT alias Left (0) and Right (1).
/// </summary>
public enum MoveDirection
{
    Left,
    Right,
    LEFT = Left,
    RIGHT = Right,
}
