/// <summary>
/// Comparison modes valued -1, 0 and 1: at most, equal and at least.
/// </summary>
public enum ConditionCompareType
{
    EqualOrLessThan = -1,
    Equal = 0,
    EqualOrGreaterThan = 1
}
