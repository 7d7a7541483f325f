/// <summary>
/// The colours ColorConfig hands out by name.
/// </summary>
public enum EnumColorTypeConfig
{
    White,
    HalfWhite
}
