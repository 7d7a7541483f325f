/// <summary>
/// Bit values: Run is 1 and Finish is 2, so both together make 3.
/// </summary>
public enum PlayerCommandType
{
    None = 0,
    Run = 1 << 0,
    Finish = 1 << 1,
}
