/// <summary>
/// Two values: Normal at 0 and Boss at 1.
/// </summary>
public enum LevelItemType
{
	Normal = 0,
	Boss,
}
