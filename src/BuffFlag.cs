/// <summary>
/// Flag values 1, 2 and 4 are distinct bits and can be OR-combined.
/// </summary>
public enum BuffFlag
{
    Positive = 1,
    Negative = 2,
    HideIcon = 4
}
