/// <summary>
/// Normal is 0, Elite 1 and Bleach 2; the default is Normal.
/// </summary>
public enum LevelDifficulty
{
	Normal = 0,
    Elite,
    Bleach,
}
