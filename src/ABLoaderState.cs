/// <summary>
/// Lists five loader states, with Wait as the default zero value.
/// </summary>
public enum ABLoaderState
{
    Wait,
    Loading,
    Success,
    Failed,
    Release
}
