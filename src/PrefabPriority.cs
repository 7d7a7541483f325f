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
    MAX,
    // The lowest priority whose prefabs stay loaded when the actor resources are cleared.
    Important = High,
}
