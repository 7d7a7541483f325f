/// <summary>
/// DELETE and MenberRemove alias Remove (0); Update is 1 and Add is 2.
/// </summary>
public enum GangMenberChangeType : int
{
    Remove = 0,
    Update = 1,
    Add = 2,
    DELETE = Remove,
    MenberRemove = Remove,
}
