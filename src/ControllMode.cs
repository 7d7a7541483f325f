/// <summary>
/// 摇杆控制模式
/// </summary>
public enum ControllMode
{
    /// <summary>
    /// Gesture is 0 and is the default joystick mode.
    /// </summary>
    Gesture,
    Manual
}
