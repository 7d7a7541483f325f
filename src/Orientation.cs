/// <summary>
/// None is implicitly 0, so a default value has no direction.
/// </summary>
public enum Orientation
{
    None,
    Left,
    Right,
}
