/// <summary>
/// Explicit codes 0 to 4 from Add through Remove; the default is Add.
/// </summary>
public enum GlobalBuffUpdateType
{
    Add = 0,
    LevelUp = 1,
    Enhence = 2,
    Reset = 3,
    Remove = 4,
}
