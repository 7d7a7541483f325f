/// <summary>
/// Middle is 0, so an unset spawn position means Middle.
/// </summary>
public enum SkillPreviewSpawnPos
{
    Middle,
    Left
}
