/// <summary>
/// Pairs a level id with a difficulty, which defaults to Normal.
/// </summary>
public struct LevelDifficultyInfo
{
    public int levelId;
    public LevelDifficulty difficulty;
}
