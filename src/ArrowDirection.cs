/// <summary>
/// Arrow content kinds from None to All, plus four arrow directions.
/// </summary>
public enum ArrowContentType
{
    None,
    Effect,
    Text,
    All
}

public enum ArrowDirection
{
    Up,
    Down,
    Left,
    Right
}
