/// <summary>
/// MAX comes last, so its value equals the number of real priorities, 4. Insert new priorities
/// before it.
/// </summary>
public enum PrefabPriority
{
    Low,
    Normal,
    High,
    Highest,
    MAX
}
