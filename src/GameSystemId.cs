/// <summary>
/// System ids as int constants, compared directly with ResRewardResultMessage.SystemType; they are
/// the SystemType values.
/// </summary>
public static class GameSystemId
{
    public const int LevelChapter = (int)SystemType.LevelChapter;
}
