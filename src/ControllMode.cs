/// <summary>
/// 摇杆控制模式
/// </summary>
public enum ControllMode
{
    /// <summary>
    /// Gesture is 0: the actor's controller takes the touch gestures; Manual uses the joystick.
    /// </summary>
    Gesture,
    Manual
}
