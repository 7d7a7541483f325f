/// <summary>
/// Grades C, B and A are valued 1 to 3, so A is numerically highest.
/// </summary>
public enum CharacterGradeType
{
    None = 0,
    C = 1,
    B = 2,
    A = 3
}
