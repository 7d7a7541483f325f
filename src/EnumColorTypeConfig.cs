/// <summary>
/// Indices into ColorConfig.colorConfigs of the plain text colours: white, and the half-transparent
/// white of inactive entries.
/// </summary>
public static class EnumColorTypeConfig
{
    public const int White = ColorConfig.DEFAULT_COLOR;
    public const int HalfWhite = 1;
}
