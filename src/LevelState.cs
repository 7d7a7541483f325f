/// <summary>
/// Passed is 0, so a zero-initialized state reads as Passed, not Locked.
/// </summary>
public enum LevelState
{
    Passed = 0,
    NewUnLocked,
    Locked,
    
}
