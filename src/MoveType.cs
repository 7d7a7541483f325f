/// <summary>
/// Byte-backed, so each value fits in one byte: Stop 0, Joystick 1, Navmesh 2.
/// </summary>
public enum MoveType : byte
{
    Stop,
    Joystick,
    Navmesh,
}
