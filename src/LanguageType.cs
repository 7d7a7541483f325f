/// <summary>
/// Holds a single member, SimpleChinese, at 0, which is also the default.
/// </summary>
public enum LanguageType
{
    SimpleChinese = 0,
}
