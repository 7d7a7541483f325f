/// <summary>
/// Lower-case tween kinds; all is 0, the default value.
/// </summary>
public enum iTweenFSMType
{
    all,
    move,
    rotate,
    scale,
    shake,
    position,
    value,
    look,
}
