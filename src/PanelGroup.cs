/// <summary>
/// Default is 0 and Main is 1; zero-initialized values are Default.
/// </summary>
public enum PanelGroup
{
    Default,
    Main,
}
