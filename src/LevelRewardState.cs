/// <summary>
/// Four implicit codes from CantReceive (0) to Success (3); the default is CantReceive.
/// </summary>
public enum LevelRewardState
{
    CantReceive = 0,
    Receive,
    Received,
    Success,
}
