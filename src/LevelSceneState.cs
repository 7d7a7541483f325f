/// <summary>
/// Normal aliases Unlocked (0); the other four states follow as 1 to 4.
/// </summary>
public enum LevelSceneState
{    
    Unlocked = 0,
    NotMeetPrecondition,
    PlayerLevelNotMeet,
    LowerDifficultySceneNotPass,
    LowerNormalSceneNotPass,
    Normal = Unlocked,
}
