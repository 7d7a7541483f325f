/// <summary>
/// Result of a character unlock (ResUnLockCharacterMessage.Result).
/// </summary>
public enum UnlockCharacterResult
{
    Success = 0,
}
