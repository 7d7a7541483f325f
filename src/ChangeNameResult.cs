/// <summary>
/// Four name change results: Success at zero, then conflict, illegal name and missing item.
/// </summary>
public enum ChangeNameResult
{
    Success,
    NameConflicting,
    NameIllegal,
    ItemNotEnough
}
