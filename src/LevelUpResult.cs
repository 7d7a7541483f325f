/// <summary>
/// Result of a character stage-up (ResCharacterStageUpMessage.Result).
/// </summary>
public enum LevelUpResult
{
    CharacterLevelUp_Success = 0,
}
